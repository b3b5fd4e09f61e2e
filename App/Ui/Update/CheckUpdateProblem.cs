/*
 * Two empty nested subclasses that tell apart the kinds of update-check problem.
 */
namespace App.Ui.Update
{
    public abstract class CheckUpdateProblem
    {
        public class ExceptionCheckUpdate: CheckUpdateProblem { }
        public class NotAvailableUpdate: CheckUpdateProblem { }
    }
}
