/*
 * Turns highlighting calls into a stream. Each ChangeHighlighting call wraps its arguments in a
 * HighlightingObject and pushes it into a subject that HighlightingAsObservable exposes.
 * Subscribers see only values pushed after they subscribe, because a plain Subject keeps no last
 * value.
 */
using System;
using UiKit.Base;
using UniRx;
using UnityEngine;

namespace UiKit.WorldHighlighting
{
    public class WorldHighlightingInteractor : IWorldHighlightingInteractor, IInteractor
    {
        private readonly Subject<HighlightingObject> subject = new();

        public void ChangeHighlighting(GameObject obj, Vector3 position, Vector3 normal)
        {
            this.subject.OnNext(new HighlightingObject(obj, position, normal));
        }

        public IObservable<HighlightingObject> HighlightingAsObservable()
        {
            return this.subject;
        }
    }

    /// <summary>
    /// Immutable record of one highlighting change.
    /// </summary>
    public class HighlightingObject
    {
        public readonly GameObject Obj;
        public readonly Vector3 Position;
        public readonly Vector3 Normal;

        public HighlightingObject(GameObject obj, Vector3 position, Vector3 normal)
        {
            this.Obj = obj;
            this.Position = position;
            this.Normal = normal;
        }
    }
}
