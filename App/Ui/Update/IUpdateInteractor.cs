using System;
using Domain.Entities;
using UiKit.Base;

namespace App.Ui.Update
{
    /// <summary>
    /// Checks for a newer app version and either opens its download address or skips it; results arrive on
    /// UpdateAsObservable as a problem or the update info.
    /// </summary>
    public interface IUpdateInteractor : IInteractor
    {
        IObservable<Either<CheckUpdateProblem, UpdateInfo>> UpdateAsObservable();
        void CheckForUpdate();
        void Update(string url);
        void Skip();
    }
}
