/*
 * Carries a tour badge's creator, which supplies and takes back its view, along with its title,
 * its preview and the TourBadge model used for its status. Unlike the estate payload, these
 * properties are publicly settable.
 */
using System.Diagnostics.CodeAnalysis;
using Domain.Entities;
using UnityEngine;

namespace UiKit.BadgesComponents
{
    [SuppressMessage("ReSharper", "MemberCanBeProtected.Global")]
    public class TourBadgeBindPayload : IBindPayload
    {
        public readonly TourBadge Model;
        public TourBadgeBindPayload(BadgesCreator creator, string title, Sprite preview, TourBadge model)
        {
            Creator = creator;
            Title = title;
            Preview = preview;
            Model = model;
        }
        public BadgesCreator Creator { get; set;  }
        public string Title { get; set; }
        public Sprite Preview { get; set; }
    }
}
