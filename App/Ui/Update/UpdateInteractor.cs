/*
 * Runs the update check through the app update use case and publishes each outcome on one stream
 * as an Either. Available update info goes out on the right, a missing update as
 * NotAvailableUpdate, and any exception as ExceptionCheckUpdate. Skip and Update only forward to
 * the use case and to the system URL opener.
 */
using System;
using Domain.Entities;
using Domain.UseCases;
using UiKit.Base;
using UniRx;
using UnityEngine;
using Zenject;

namespace App.Ui.Update
{
    public class UpdateInteractor : IUpdateInteractor
    {
        private readonly AppUpdateUseCase _updateUseCase;
        private Subject<Either<CheckUpdateProblem, UpdateInfo>> _subject = new Subject<Either<CheckUpdateProblem, UpdateInfo>>();

        public UpdateInteractor(AppUpdateUseCase updateUseCase)
        {
            _updateUseCase = updateUseCase;
        }

        /// <summary>
        /// Async void, so callers get no task: results arrive only on the subject. An exception
        /// from either await is caught below and published as a problem.
        /// </summary>
        public async void CheckForUpdate()
        {
            try
            {
                if (await _updateUseCase.CheckForUpdate())
                {
                    UpdateInfo info = await _updateUseCase.GetUpdateInfo();
                    _subject.OnNext(Either<CheckUpdateProblem, UpdateInfo>.From(info));
                }
                else
                {
                    _subject.OnNext(Either<CheckUpdateProblem, UpdateInfo>.From(new CheckUpdateProblem.NotAvailableUpdate()));
                }
            }
            catch (Exception)
            {
                _subject.OnNext(Either<CheckUpdateProblem, UpdateInfo>.From(new CheckUpdateProblem.ExceptionCheckUpdate()));
            }
        }

        public void Skip()
        {
            _updateUseCase.SkipCurrentUpdate();
        }
        
        public void Update(string url)
        {
            // Hands the URL to the platform, which opens it outside the app.
            Application.OpenURL(url);
        }

        public IObservable<Either<CheckUpdateProblem, UpdateInfo>> UpdateAsObservable()
        {
            return _subject;
        }
    }
}
