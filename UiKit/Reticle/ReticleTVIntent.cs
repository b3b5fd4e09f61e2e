/*
 * Defines the reticle commands: disable it, move it, or change its type. ChangePosition turns each
 * constructor form into one of two ReticleTVState.IPosition kinds, so consumers read a single
 * Position field whatever input was given.
 */
using UiKit.Base;
using UnityEngine;

namespace UiKit.Reticle
{
    public abstract class ReticleTVIntent : IIntent
    {
        public class DisableReticle : ReticleTVIntent
        {
        }

        public class ChangePosition : ReticleTVIntent
        {
            public readonly ReticleTVState.IPosition Position;
            public readonly IReticleInfo ReticleInfo;

            /// <summary>
            /// A surface point plus its normal becomes a LookPosition.
            /// </summary>
            public ChangePosition(Vector3 position, Vector3 normal, IReticleInfo reticleInfo)
            {
                Position = new ReticleTVState.LookPosition(position, normal);
                ReticleInfo = reticleInfo;
            }

            /// <summary>
            /// An explicit position and rotation become a WorldPosition.
            /// </summary>
            public ChangePosition(Vector3 position, Quaternion rotation, IReticleInfo reticleInfo)
            {
                Position = new ReticleTVState.WorldPosition(position, rotation);
                ReticleInfo = reticleInfo;
            }

            /// <summary>
            /// A mouse position is stored as a WorldPosition with identity rotation.
            /// </summary>
            public ChangePosition(Vector3 mousePosition, IReticleInfo reticleInfo)
            {
                Position = new ReticleTVState.WorldPosition(mousePosition, Quaternion.identity);
                ReticleInfo = reticleInfo;
            }
        }

        public class ChangeType : ReticleTVIntent
        {
            public readonly ReticleType Type;

            public ChangeType(ReticleType type)
            {
                Type = type;
            }
        }
    }
}
