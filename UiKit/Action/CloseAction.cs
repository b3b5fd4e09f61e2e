/*
 * Closes the attached view whenever the launched tour reports a new tour point. The subscription
 * is made in OnEnable and cleared in OnDisable, so points that arrive while the object is disabled
 * close nothing. tourPointUseCase must be injected before OnEnable runs, because it is used there.
 */
using System;
using UiKit.Base;
using UiKit.Zenject;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Action
{
    public class CloseAction : MonoBehaviour, INeedInjectBeforeUse
    {
        private readonly CompositeDisposable disposable = new CompositeDisposable();
        
        [Inject]
        private TourPointUseCase tourPointUseCase;
        
        [SerializeField]
        private BaseView view;

        private void OnEnable()
        {
            tourPointUseCase.TourPointAsObservable().Subscribe(point =>
            {
                view.ClickClose();
            }).AddTo(disposable);
        }

        private void OnDisable()
        {
            // Clear disposes the subscriptions but leaves the CompositeDisposable usable, so the
            // next OnEnable can subscribe again.
            disposable.Clear();
        }
    }
}
