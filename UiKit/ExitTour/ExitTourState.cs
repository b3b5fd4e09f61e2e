/*
 * Immutable state holding whether the exit timers should run. The private constructor means
 * instances come only from the two factories, and the empty state is inactive.
 */
using UiKit.Base;
using UnityEngine;

namespace UiKit.ExitTour
{
    public class ExitTourState : IState
    {
        public readonly bool IsActive;

        private ExitTourState(bool isActive)
        {
            IsActive = isActive;
        }

        public static ExitTourState CreateEmptyState()
        {
            return new ExitTourState(false);
        }

        public static ExitTourState ChangeState(bool isActive)
        {
            return new ExitTourState(isActive);
        }
    }
}
