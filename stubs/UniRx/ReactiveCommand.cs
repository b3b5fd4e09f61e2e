// Stand-in for UniRx (reactive commands), handing on to System.Reactive through Subject.
using System;

namespace UniRx
{
    public class ReactiveCommand<T> : IObservable<T>, IDisposable
    {
        private readonly Subject<T> trigger = new Subject<T>();

        /// <summary>
        /// Pushes with no CanExecute check and returns nothing, unlike UniRx's Execute, which
        /// returns bool.
        /// </summary>
        public void Execute(T parameter) => trigger.OnNext(parameter);

        public IDisposable Subscribe(IObserver<T> observer) => trigger.Subscribe(observer);

        public void Dispose()
        {
            trigger.OnCompleted();
            trigger.Dispose();
        }
    }

    public class ReactiveCommand : ReactiveCommand<Unit>
    {
    }
}
