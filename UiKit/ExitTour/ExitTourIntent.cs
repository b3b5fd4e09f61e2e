/*
 * Messages the exit-tour presenter routes to its interactor: exit control pressed, released, and
 * the request to end the tour.
 */
using UiKit.Base;

namespace UiKit.ExitTour
{
    public abstract class ExitTourIntent : IIntent
    {
        public class ExitTour : ExitTourIntent
        {
        }

        public class ExitButtonDown : ExitTourIntent
        {
        }

        public class ExitButtonUp : ExitTourIntent
        {
        }
    }
}
