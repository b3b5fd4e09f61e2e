/*
 * Lets a caller swap the sprite on one serialized Image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UiKit.Utils
{
    public class TemplateButton : MonoBehaviour
    {
        [SerializeField] private Image image;

        public void SetInfo(Sprite sprite)
        {
            image.sprite = sprite;
        }
    }
}
