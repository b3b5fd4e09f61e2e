/*
 * Shows a tour badge's title, preview and tour status, and hands the status display to a
 * TourStatusBadge. A full Bind sets all three, while BindTourStatusBadge refreshes only the
 * status; GeneralBadgesController.RefreshOnlyTourStatus uses the latter.
 */
using Domain.Entities;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UiKit.Rounded;

namespace UiKit.BadgesComponents
{
    public class TourBadgeView : BadgeView
    {

        [SerializeField] private TourStatusBadge tourStatus;
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private Image preview;
        private BaseRounded rounded;
        
        /// <summary>
        /// Exposes the base click subject, so other code can emit click events as if they came from
        /// this view.
        /// </summary>
        public Subject<BadgeViewTypeClick> SubjectClick => subject;
        
        public string Title
        {
            get => title.text;
            set => title.text = value;
        }

        public Sprite Preview
        {
            get => preview.overrideSprite;
            set => preview.overrideSprite = value;
        }

        public override void Bind(IBindPayload data)
        {
            if (data is TourBadgeBindPayload payload)
            {
                Bind(payload);
            }
        }

        public void Bind(TourBadgeBindPayload data)
        {
            Title = data.Title;
            Preview = data.Preview;
            tourStatus.BindTourBadge(data.Model);
        }

        public void BindTourStatusBadge(TourBadge model)
        {
            tourStatus.BindTourBadge(model);
        }
        public override void Unbind()
        {
            Title = string.Empty;
            Preview = null; 
            // The status badge is unbound too, so a pooled view carries no tour state into its
            // next use.
            tourStatus.Unbind();
        }
    }
}
