// Stand-in for UniRx.Triggers (pointer triggers): components that turn the pointer events delivered to their
// object into streams, completed when the object is destroyed.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    /// <summary>
    /// This stub base only completes the subclass streams on destroy. UniRx's ObservableTriggerBase
    /// also offers Awake, Start and OnDestroy streams, which this stub does not have.
    /// </summary>
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        protected IObservable<T> Stream<T>(ref Subject<T> subject) => subject ??= new Subject<T>();

        protected void Complete<T>(Subject<T> subject) => subject?.OnCompleted();

        private void OnDestroy() => RaiseOnCompletedOnDestroy();

        protected abstract void RaiseOnCompletedOnDestroy();
    }

    [DisallowMultipleComponent]
    public class ObservablePointerClickTrigger : ObservableTriggerBase, IPointerClickHandler
    {
        private Subject<PointerEventData> onPointerClick;

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData) => onPointerClick?.OnNext(eventData);

        public IObservable<PointerEventData> OnPointerClickAsObservable() => Stream(ref onPointerClick);

        protected override void RaiseOnCompletedOnDestroy() => Complete(onPointerClick);
    }

    [DisallowMultipleComponent]
    public class ObservablePointerDownTrigger : ObservableTriggerBase, IPointerDownHandler
    {
        private Subject<PointerEventData> onPointerDown;

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData) => onPointerDown?.OnNext(eventData);

        public IObservable<PointerEventData> OnPointerDownAsObservable() => Stream(ref onPointerDown);

        protected override void RaiseOnCompletedOnDestroy() => Complete(onPointerDown);
    }
}
