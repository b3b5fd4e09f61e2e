/*
 * Shows an estate badge's title and preview sprite, and reports each click as an EstateClick
 * carrying its Id and current title.
 */
using Domain.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UiKit.BadgesComponents
{
    public partial class EstateBadgeView : BadgeView
    {
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private Image preview;
        [SerializeField] private GameObject shadow;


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
            // Only an EstateBadgeBindPayload is bound; any other payload type leaves the view
            // unchanged.
            if (data is EstateBadgeBindPayload payload)
            {
                Bind(payload);
            }
        }

        public override void Unbind()
        {
            // Clears the shown values so that a pooled view shows nothing stale when it is reused.
            Title = string.Empty;
            Preview = null;
        }

        public void Click()
        {
            subject.OnNext(new BadgeViewTypeClick.EstateClick(Id, Title));
        }
    }
}
