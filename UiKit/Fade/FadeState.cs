/*
 * Holds the view the fade belongs to; the fade is shown exactly when that view is non-null.
 */
using UiKit.Base;
using UnityEngine;

namespace UiKit.Fade
{
    public class FadeState : IState
    {
        public readonly BaseView View;

        public bool ShowFade => View != null;

        public FadeState(BaseView view)
        {
            View = view;
        }
    }
}
