/*
 * Shows a spinner only for interruptions that outlast a short delay. A true flag waits, then shows
 * the spinner if it is still wanted, while a false flag hides it at once. The flag and the request
 * counter are shared between calls and decide whether a finished wait may act.
 */
using System;
using Cysharp.Threading.Tasks;
using JetBrains.Annotations;
using UiKit.Base;
using UniRx;
using UnityEngine;

namespace UiKit.Loading
{
    public class LoadingPresenter : Presenter<LoadingState, LoadingIntent, ILoadingInteractor>
    {
        /// <summary>
        /// Given in milliseconds, as UniTask.Delay reads an int delay.
        /// </summary>
        private const int Spinner_Microlag_Delay = 500;

        private bool IsSpinnerRequired;
        private int spinnerRequest;

        public LoadingPresenter([NotNull] ILoadingInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            SetState(LoadingState.Hide());

            interactor.InterruptionObservable()
                .Subscribe(SetActive);
        }

        private async void SetActive(bool start)
        {
            if (start)
            {
                Debug.Log("Start");
                IsSpinnerRequired = true;
                // Example: a start at 0 ms and a stop at 100 ms; the wait ending at 500 ms finds
                // the flag false and shows nothing.
                var request = ++spinnerRequest;

                await UniTask.Delay(Spinner_Microlag_Delay);

                // A stop followed by a new start within the delay sets the flag again; only the
                // newest start's wait may then show the spinner.
                if (!IsSpinnerRequired || request != spinnerRequest) return;

                SetState(LoadingState.Show());
            }
            else
            {
                Debug.Log("Fin");
                IsSpinnerRequired = false;
                SetState(LoadingState.Hide());
            }
        }
    }
}
