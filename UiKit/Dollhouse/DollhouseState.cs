/*
 * Immutable state holding the in-dollhouse flag. The constructor is private, so the two factories
 * are the only way to build one, and the empty state means not in the dollhouse.
 */
using UiKit.Base;

namespace UiKit.Dollhouse
{
    public class DollhouseState : IState
    {
        public readonly bool IsInDollhouse;
        
        private DollhouseState(bool isInDollhouse)
        {
            IsInDollhouse = isInDollhouse;
        }

        public static DollhouseState CreateEmptyState()
        {
            return new DollhouseState(false);
        }

        public static DollhouseState ChangeState(bool isInDollhouse)
        {
            return new DollhouseState(isInDollhouse);
        }
    }
}
