/*
 * Sets the highlighted GameObject and streams highlighting changes to observers.
 */
using System;
using UiKit.Base;
using UnityEngine;

namespace UiKit.Highlighting
{
    public interface IHighlightingInteractor:IInteractor
    {
        void ChangeHighlighting(GameObject obj);
        IObservable<GameObject> HighlightingAsObservable();
    }
}
