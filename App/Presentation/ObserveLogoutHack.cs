/*
 * Holds a parameterless UniRx ReactiveCommand named logout that callers can execute and subscribe
 * to.
 */
using UiKit.Base;
using UniRx;

namespace App.Presentation
{
    public class ObserveLogoutHack
    {
        public ReactiveCommand logout = new();
    }
}
