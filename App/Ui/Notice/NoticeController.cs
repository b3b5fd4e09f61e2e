/*
 * When Click is called, dispatches a notice with the text localized from the serialized tag; it
 * needs injection before use.
 */
using Core;
using Domain.Entities;
using UiKit.Zenject;
using UnityEngine;
using Zenject;

namespace App.Ui.Notice
{
    public class NoticeController : MonoBehaviour,INeedInjectBeforeUse
    {
        [SerializeField] private R localizationTag;
        [Inject] private NoticePresenter noticePresenter;
        
        public void Click()
        {
            noticePresenter.Dispatch(new NoticeIntent.NoticeText(localizationTag));
        }
    }
    
}
