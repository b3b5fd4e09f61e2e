/*
 * Holds one stream of notice text, fed in two ways. ChangeText pushes any text, null included,
 * straight through. An action of the href type run while the display is in VR mode pushes the
 * localized text of a fixed tag.
 */
using System;
using App;
using Core.TourModules.ActionModule;
using Domain.Entities;
using Domain.UseCases.ActionCases;
using UiKit.Base;
using UiKit.VR;
using UniRx;

namespace App.Ui.Notice
{
    public class NoticeInteractor:INoticeInteractor
    {
        Subject<string> subject = new Subject<string>();
        /// <summary>
        /// The fixed tag whose localized text is shown for href actions in VR mode.
        /// </summary>
        readonly R tag = R.hIntro_Link_not_working;
        
        public NoticeInteractor(IDisplayModeRepository displayModeRepository, ExecuteActionUseCase executeActionUseCase)
        {
            // Only a new action fires; the display mode is the one current at that action.
            executeActionUseCase.ExecuteAsObservable()
                .WithLatestFrom(displayModeRepository.DisplayModeAsObservable(), 
                    (action, mode)=> action.Item1 is ActionHref && mode==DisplayMode.VrMode)
                .Where(value => value)
                .Subscribe(value =>
                {
                    // The localized text is looked up each time an href action fires.
                    subject.OnNext(Localization.Localized(tag));
                });
        }
        
        public void ChangeText(string text)
        {
            // A null text is passed on as is; the view treats null or empty as hide.
            subject.OnNext(text);
        }

        public IObservable<string> TextAsObservable()
        {
            return subject;
        }
    }
    
}
