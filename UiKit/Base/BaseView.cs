/*
 * Abstract base for UI views, with a serialized canvas group, abstract show, hide and close
 * actions, and a helper that grows or trims a list of prefab instances kept for reuse.
 */
using System.Collections.Generic;
using UiKit.AnimationView;
using UnityEngine;

namespace UiKit.Base
{
    public abstract class BaseView : MonoBehaviour, IView, IHasCanvasGroup
    {
        [SerializeField] private CanvasGroup canvasGroup;
        public CanvasGroup CanvasGroup => canvasGroup;
        GameObject IHasCanvasGroup.gameObject => gameObject;

        /// <summary>
        /// Instantiates under patent until the list holds needCount items, or deactivates the
        /// surplus tail without removing it. Example: 5 items and needCount 3 give createdCount -2,
        /// which deactivates list[4] and list[3].
        /// </summary>
        public static void CreatePrefabs<T>(List<T> list, T prefab, Transform patent, int needCount) where T:MonoBehaviour
        {
            var createdCount = needCount - list.Count;
            
            if (createdCount > 0)
            {
                for (var i = 0; i < createdCount; i++)
                {
                    var obj = Object.Instantiate(prefab, patent);
                    list.Add(obj);
                }
            }

            if (createdCount < 0)
            {
                for (var i = 0; i < -createdCount; i++)
                {
                    list[list.Count - 1 - i].gameObject.SetActive(false);
                }
            }
        }
        
        public abstract void Show();

        public abstract void Hide();

        public abstract void ClickClose();
    }
}
