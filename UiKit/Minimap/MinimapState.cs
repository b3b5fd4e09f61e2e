/*
 * Immutable minimap snapshot holding the floor names by id, the current floor, the image size type
 * and the image uri. Each Change method copies the given state with one field replaced, so callers
 * build new states instead of editing one. ShowMinimap is true only when both floors and an image
 * uri are set.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UiKit.Base;

namespace UiKit.Minimap
{
    public class MinimapState : IState
    {
        public readonly Dictionary<int, string> Floors;
        public readonly int Floor;
        public readonly MinimapImageType ImageType;
        public readonly Uri ImageUri;

        public bool ShowMinimap => Floors != null && ImageUri != null;

        /// <summary>
        /// Leaves every field at its default: null floors and uri, floor 0 and the enum's default
        /// value, so ShowMinimap is false.
        /// </summary>
        private MinimapState()
        {
        }

        public MinimapState(Dictionary<int, string> floors, int floor, MinimapImageType imageType, Uri imageUri)
        {
            Floors = floors;
            Floor = floor;
            ImageType = imageType;
            ImageUri = imageUri;
        }

        public static MinimapState CreateEmptyState()
        {
            return new MinimapState();
        }

        [NotNull]
        public static MinimapState ChangeFloors([NotNull] MinimapState state, [NotNull] Dictionary<int, string> floors)
        {
            return new MinimapState(floors, state.Floor, state.ImageType, state.ImageUri);
        }

        [NotNull]
        public static MinimapState ChangeCurrentFloor([NotNull] MinimapState state, [NotNull] int floor)
        {
            // Example: ChangeCurrentFloor(state, 2) keeps the floors, type and uri and changes
            // only the floor to 2.
            return new MinimapState(state.Floors, floor, state.ImageType, state.ImageUri);
        }

        [NotNull]
        public static MinimapState ChangeImageType([NotNull] MinimapState state, [NotNull] MinimapImageType imageType)
        {
            return new MinimapState(state.Floors, state.Floor, imageType, state.ImageUri);
        }

        [NotNull]
        public static MinimapState ChangeImageUri([NotNull] MinimapState state, [NotNull] Uri imageUri)
        {
            return new MinimapState(state.Floors, state.Floor, state.ImageType, imageUri);
        }
    }
}
