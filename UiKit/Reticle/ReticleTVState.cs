/*
 * Immutable reticle state made of a position strategy, a reticle type and reticle info; a null
 * position means disabled. Changes go through static factories that copy the untouched fields from
 * the previous state. The nested position types apply themselves to a transform, either as an
 * explicit position and rotation or as a point facing along a surface normal.
 */
using UiKit.Base;
using UnityEngine;

namespace UiKit.Reticle {
    public class ReticleTVState : IState {
        public readonly IPosition Position;
        public readonly ReticleType Type;
        public readonly IReticleInfo ReticleInfo;

        /// <summary>
        /// Disabled state: Type keeps the enum's default value and ReticleInfo stays null.
        /// </summary>
        private ReticleTVState() {
            Position = null;
        }
        
        private ReticleTVState(IPosition position, ReticleType type, IReticleInfo reticleInfo) {
            Position = position;
            Type = type;
            ReticleInfo = reticleInfo;
        }

        public static ReticleTVState CreateDisableState() => new ReticleTVState();

        /// <summary>
        /// Takes the type from the previous state; the info arrives together with the new position.
        /// </summary>
        public static ReticleTVState ChangePosition(IPosition position, IReticleInfo reticleInfo, ReticleTVState state) => 
            new ReticleTVState(position, state.Type, reticleInfo);

        public static ReticleTVState ChangeType(ReticleType type, ReticleTVState state) =>
            new ReticleTVState(state.Position, type, state.ReticleInfo);
        
        public class WorldPosition : IPosition {
            private readonly Vector3 position;
            private readonly Quaternion rotation;

            public WorldPosition(Vector3 position, Quaternion rotation) {
                this.position = position;
                this.rotation = rotation;
            }

            public void SetPosition(Transform transform) {
                transform.position = position;
                transform.rotation = rotation;
            }
        }
        
        public class LookPosition : IPosition {
            private readonly Vector3 position;
            private readonly Vector3 normal;

            public LookPosition(Vector3 position, Vector3 normal) {
                this.position = position;
                this.normal = normal;
            }
            
            public void SetPosition(Transform transform) {
                transform.position = position;
                // Forward ends up along the normal; with normal (0,1,0), the transform's forward
                // points straight up.
                transform.LookAt(position + normal);
            }
        }

        public interface IPosition {
            void SetPosition(Transform transform);
        }
    }

}
