/*
 * Carries a request for the highlighting presenter to change the highlighted object; Obj may be
 * null.
 */
using UiKit.Base;
using UnityEngine;

namespace UiKit.Highlighting
{
    public abstract class HighlightingIntent : IIntent
    {
        public class ChangeHighlighting : HighlightingIntent
        {
            public readonly GameObject Obj;

            public ChangeHighlighting(GameObject obj)
            {
                Obj = obj;
            }
        }
    }
}
