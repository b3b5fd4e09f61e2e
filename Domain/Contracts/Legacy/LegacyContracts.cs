using System;
using Cysharp.Threading.Tasks;
using Domain.Entities;

namespace Domain.Contracts.Legacy
{
    public interface IJsonSerializer
    {
        string Serialize(object value);
    }

    public interface IJsonDeserializer<T>
    {
        T Deserialize(string json);
    }

    public interface IUpdateInfoRepository
    {
        UniTask<UpdateInfo> Get();
    }

    /// <summary>
    /// Tells when tour playback stalls (true) and goes on again (false).
    /// </summary>
    public interface IInterruptionNotificator
    {
        IObservable<bool> InterruptionObservable { get; }
    }
}
