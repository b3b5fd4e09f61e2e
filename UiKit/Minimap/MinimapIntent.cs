/*
 * Intents the minimap view sends to its presenter: ChangeFloor carries the floor to switch to, and
 * ChangeType carries the image type to show.
 */
using UiKit.Base;

namespace UiKit.Minimap
{
    public abstract class MinimapIntent : IIntent
    {
        public class ChangeFloor : MinimapIntent
        {
            public readonly int Floor;

            public ChangeFloor(int floor)
            {
                Floor = floor;
            }
        }

        public class ChangeType : MinimapIntent
        {
            public readonly MinimapImageType Type;

            public ChangeType(MinimapImageType type)
            {
                Type = type;
            }
        }
    }
}
