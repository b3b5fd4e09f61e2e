/*
 * Intent for the world highlighting presenter. Its only case, ChangeHighlighting, carries the
 * object under the pointer with a hit position and normal.
 */
using UiKit.Base;

namespace UiKit.WorldHighlighting
{
    using UnityEngine;

    public abstract class WorldHighlightingIntent : IIntent
    {
        public class ChangeHighlighting : WorldHighlightingIntent
        {
            public readonly GameObject Obj;
            public readonly Vector3 Position;
            public readonly Vector3 Normal;

            public ChangeHighlighting(GameObject obj, Vector3 position, Vector3 normal)
            {
                this.Obj = obj;
                this.Position = position;
                this.Normal = normal;
            }

            /// <summary>
            /// This form means no object is hit: a null object and zero vectors, which the
            /// presenter turns into an exit.
            /// </summary>
            public ChangeHighlighting()
            {
                this.Obj = null;
                this.Position = Vector3.zero;
                this.Normal = Vector3.zero;
            }
        }
    }

}
