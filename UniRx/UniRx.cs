/*
 * Provides a list AddRange helper and a request/response operation. Each Execute call gets its own
 * result subject, which is published with its parameter one frame later to every subscriber of the
 * operation. Handlers push results into the context's Operation observer, and those results reach
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;


namespace UniRx
{
    public static class ReactiveCollectionExtensions
    {
        /// <summary>Add Range to IList</summary>
        public static void AddRange<T>(this IList<T> initial, IEnumerable<T> collection)
        {
            if (initial == null) { throw new System.ArgumentNullException("initial"); }
            // A null source is a no-op, unlike a null target.
            if (collection == null) { return; }
            foreach (var item in collection) { initial.Add(item); }
        }
    }

    public struct OperationContext<T, TR>
    {
        public T Parameter { get; }
        public IObserver<TR> Operation { get; }
        public OperationContext(T parameter, IObserver<TR> operation)
        {
            Parameter = parameter;
            Operation = operation;
        }
    }

    public class ReactiveOperation<T, TR> : IReactiveOperation<T, TR>
    {
        public IObservable<TR2> Execute<TR2>(T parameter) where TR2 : TR => Observable.OfType<TR, TR2>(Execute(parameter));

        public IObservable<TR> Execute(T parameter)
        {
            var operation = new Subject<TR>();
            // Deferring to the next frame lets the caller subscribe to the returned hot subject
            // before any handler emits, so synchronous results are not lost.
            Observable.NextFrame().Subscribe(_ => trigger.OnNext(new OperationContext<T, TR>(parameter, operation)));
            return operation;
        }

        private readonly Subject<OperationContext<T, TR>> trigger = new Subject<OperationContext<T, TR>>();

        public IDisposable Subscribe(IObserver<OperationContext<T, TR>> observer) => trigger.Subscribe(observer);

        public void Dispose() => trigger?.Dispose();
    }    
}
