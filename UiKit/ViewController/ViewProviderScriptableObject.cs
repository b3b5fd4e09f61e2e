using UiKit.Base;
using UnityEngine;

namespace UiKit.ViewController
{
    /// <summary>
    /// The view prefabs a view provider instantiates, one per view type.
    /// </summary>
    [CreateAssetMenu(fileName = "ViewProvider", menuName = "UiKit/View provider")]
    public class ViewProviderScriptableObject : ScriptableObject
    {
        public BaseView[] view;
    }
}
