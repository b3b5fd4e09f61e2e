/*
 * Abstract base for badge views that bind to a payload and report clicks through a subject, which
 * subclasses push events into and others observe.
 */
using System;
using UniRx;
using UnityEngine;

namespace UiKit.BadgesComponents
{
    public abstract class BadgeView : MonoBehaviour
    {
        public abstract void Bind(IBindPayload data);

        public abstract void Unbind();

        public int Id { get; set; }

        protected Subject<BadgeViewTypeClick> subject = new Subject<BadgeViewTypeClick>();

        public IObservable<BadgeViewTypeClick> ClickAsObservable()
        {
            return subject;
        }
    }
}
