using System;
using UiKit.Base;

namespace App.Ui.Notice
{
    /// <summary>
    /// The notice text: set by ChangeText (null clears it) and published on TextAsObservable.
    /// </summary>
    public interface INoticeInteractor : IInteractor
    {
        void ChangeText(string text);
        IObservable<string> TextAsObservable();
    }
}
