// Stand-in for UniRx (reactive commands), handing on to System.Reactive through Subject.
using System;

namespace UniRx
{
    public interface IReactiveCommand<T> : IObservable<T>
    {
        IReadOnlyReactiveProperty<bool> CanExecute { get; }
        bool Execute(T parameter);
    }

    public class ReactiveCommand<T> : IReactiveCommand<T>, IDisposable
    {
        private readonly Subject<T> trigger = new Subject<T>();
        private readonly ReactiveProperty<bool> canExecute = new ReactiveProperty<bool>(true);

        public IReadOnlyReactiveProperty<bool> CanExecute => canExecute;
        public bool IsDisposed { get; private set; }

        public bool Execute(T parameter)
        {
            if (!canExecute.Value) return false;
            trigger.OnNext(parameter);
            return true;
        }

        public IDisposable Subscribe(IObserver<T> observer) => trigger.Subscribe(observer);

        public void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;
            canExecute.Dispose();
            trigger.OnCompleted();
            trigger.Dispose();
        }
    }

    public class ReactiveCommand : ReactiveCommand<Unit>
    {
        public bool Execute() => Execute(Unit.Default);
    }
}
