/*
 * Data bound into a badge: title, preview sprite and creator.
 */
using Domain.Entities;
using UnityEngine;

namespace UiKit.BadgesComponents
{
    public interface IBindPayload
    {
        string Title { get; }
        Sprite Preview { get; }
        BadgesCreator Creator { get; }
    }
}
