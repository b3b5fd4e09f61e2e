/*
 * Relays highlight changes through one Subject: each ChangeHighlighting call pushes the object
 * synchronously to the current subscribers, and a subscriber that joins later receives none of the
 * earlier objects.
 */
using System;
using UniRx;
using UnityEngine;

namespace UiKit.Highlighting
{
    public class HighlightingInteractor : IHighlightingInteractor
    {
        private readonly Subject<GameObject> subject = new Subject<GameObject>();

        public void ChangeHighlighting(GameObject obj)
        {
            subject.OnNext(obj);
        }

        public IObservable<GameObject> HighlightingAsObservable()
        {
            return subject;
        }
    }
}
