using Core.TourBuilder.Spectators;
using Core.Utils.TourMetaDataDeserializing;
using UnityEngine;

namespace Core.TourBuilder
{
    /// <summary>
    /// What a tour gives the modules bound to it: its meta, the object its own objects go under, the
    /// spectator, the other modules, and the move under way (MoveSeconds 0 for one done at once,
    /// MoveRotation null to keep looking the same way).
    /// </summary>
    public interface ITourComposition
    {
        TourMetaData Meta { get; }
        Transform Root { get; }
        Spectator RealSpectator { get; }
        float MoveSeconds { get; }
        Quaternion? MoveRotation { get; }
        T GetModule<T>();
    }
}
