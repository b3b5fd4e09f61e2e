/*
 * Lets a plain MonoBehaviour take part in view animations by exposing a CanvasGroup assigned in
 * the Inspector.
 */
using UiKit.Base;
using UnityEngine;

namespace UiKit.AnimationView
{
    public class HasCanvasGroup : MonoBehaviour, IHasCanvasGroup
    {
        [SerializeField]
        private CanvasGroup canvasGroup;
        public CanvasGroup CanvasGroup => canvasGroup;
        GameObject IHasCanvasGroup.gameObject => gameObject;
    }
}
