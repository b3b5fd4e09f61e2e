using System;

namespace App.Presentation
{
    /// <summary>
    /// A piece of UI that shows and hides over Duration seconds, telling when each animation
    /// begins and ends.
    /// </summary>
    public interface IAnimatedUiEntity
    {
        event Action OnBeginShow;
        event Action OnEndShow;
        event Action OnBeginHide;
        event Action OnEndHide;

        float Duration { set; }

        void Show();
        void Hide();
    }
}
