/*
 * Gives the referenced CamBoxView its own copy of the assigned material, with matrix "mx" set to
 * identity, then removes this component.
 */
using UiKit.CamBox;
using UnityEngine;

public class CamBoxMaterialSetter : MonoBehaviour
{
    [SerializeField] private CamBoxView cambox;
    [SerializeField] private Material material;

    private void Start()
    {
        // Copying keeps the shared material asset unchanged.
        var m = new Material(material);
        m.SetMatrix("mx", Matrix4x4.identity);
        cambox.Material = m;
        Destroy(this);
    }
}
