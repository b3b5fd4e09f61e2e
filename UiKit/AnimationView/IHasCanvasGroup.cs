/*
 * Gives animations access to a view's CanvasGroup and its GameObject.
 */
using UnityEngine;

namespace UiKit.AnimationView
{
    public interface IHasCanvasGroup
    {
        CanvasGroup CanvasGroup { get; }
        GameObject gameObject { get; }
    }
}
