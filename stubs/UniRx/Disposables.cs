// Stand-in for UniRx (disposables), handing on to System.Reactive.Disposables.
using System;
using System.Collections;
using System.Collections.Generic;
using RxDisposables = System.Reactive.Disposables;

namespace UniRx
{
    public interface ICancelable : IDisposable
    {
        bool IsDisposed { get; }
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = RxDisposables.Disposable.Empty;

        public static IDisposable Create(Action disposeAction) => RxDisposables.Disposable.Create(disposeAction);
    }

    public sealed class CompositeDisposable : ICollection<IDisposable>, ICancelable
    {
        private readonly RxDisposables.CompositeDisposable inner;

        public CompositeDisposable() => inner = new RxDisposables.CompositeDisposable();
        public CompositeDisposable(params IDisposable[] disposables) => inner = new RxDisposables.CompositeDisposable(disposables);
        public CompositeDisposable(IEnumerable<IDisposable> disposables) => inner = new RxDisposables.CompositeDisposable(disposables);

        public int Count => inner.Count;
        public bool IsReadOnly => false;
        public bool IsDisposed => inner.IsDisposed;

        public void Add(IDisposable item) => inner.Add(item);
        public bool Remove(IDisposable item) => inner.Remove(item);
        public void Clear() => inner.Clear();
        public bool Contains(IDisposable item) => inner.Contains(item);
        public void CopyTo(IDisposable[] array, int arrayIndex) => inner.CopyTo(array, arrayIndex);
        public void Dispose() => inner.Dispose();
        public IEnumerator<IDisposable> GetEnumerator() => inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class SingleAssignmentDisposable : ICancelable
    {
        private readonly RxDisposables.SingleAssignmentDisposable inner = new RxDisposables.SingleAssignmentDisposable();

        public bool IsDisposed => inner.IsDisposed;

        public IDisposable Disposable
        {
            get => inner.Disposable;
            set => inner.Disposable = value;
        }

        public void Dispose() => inner.Dispose();
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
        {
            if (disposable == null) throw new ArgumentNullException(nameof(disposable));
            if (container == null) throw new ArgumentNullException(nameof(container));
            container.Add(disposable);
            return disposable;
        }
    }
}
