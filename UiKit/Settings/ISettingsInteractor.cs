/*
 * Writes a typed setting under a Cfg key, requests a settings update and streams change signals.
 */
using System;
using Domain.Entities;
using UiKit.Base;
using UniRx;

namespace UiKit.Settings
{
    public interface ISettingsInteractor : IInteractor
    {
        void SetSettings<T>(Cfg cfg, T value);
        void UpdateSettings();
        IObservable<Unit> ChangedSettingsAsObservable();
    }
}
