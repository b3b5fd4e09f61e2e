/*
 * Carries what an estate badge needs: the creator whose pool supplies and takes back the view, the
 * title and preview to show, and the Estate model. All values are fixed at construction.
 */
using System.Diagnostics.CodeAnalysis;
using Domain.Entities;
using UnityEngine;

namespace UiKit.BadgesComponents
{
    [SuppressMessage("ReSharper", "MemberCanBeProtected.Global")]
    public class EstateBadgeBindPayload : IBindPayload
    {
        public readonly Estate Model;

        public EstateBadgeBindPayload(BadgesCreator creator, string title, Sprite preview, Estate model)
        {
            Creator = creator;
            Title = title;
            Preview = preview;
            Model = model;
        }

        public BadgesCreator Creator { get; private set; }
        public string Title { get; private set; }
        public Sprite Preview { get; private set; }
    }
}
