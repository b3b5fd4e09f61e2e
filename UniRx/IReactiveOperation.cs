using System;

namespace UniRx
{
    /// <summary>
    /// An operation asked for with a parameter and answered through a stream of results: callers
    /// Execute, handlers subscribe and push the results into each context's Operation.
    /// </summary>
    public interface IReactiveOperation<T, TR> : IObservable<OperationContext<T, TR>>, IDisposable
    {
        IObservable<TR2> Execute<TR2>(T parameter) where TR2 : TR;
        IObservable<TR> Execute(T parameter);
    }
}
