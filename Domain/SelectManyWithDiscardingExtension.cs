/*
 * SelectManyWithDiscarding flattens inner streams into one output like SelectMany, except that
 * each source value carries an integer identifier. A new value whose identifier matches a running
 * inner stream disposes that stream first, so at most one inner subscription exists per
 * identifier. One CompositeDisposable holds the source subscription plus every live inner
 * subscription, and its count drives completion. The output completes only after the source has
 * completed and the last inner stream has finished. A shared gate lock serializes the calls made
 * to the downstream observer.
 */
using System;
using System.Linq;
using UniRx;
using UniRx.Operators;

namespace Domain {
    public static class SelectManyWithDiscardingExtension {
        public static IObservable<TResult> SelectManyWithDiscarding<TSource, TResult>(
            this IObservable<TSource> source,
            Func<TSource, int> identifier,
            Func<TSource, IObservable<TResult>> selector) {
            // The selector builds the inner stream and the identifier picks the slot it occupies;
            // both receive the same source value.
            return new SelectManyWithDiscarding<TSource, TResult>(source, identifier, selector);
        }
    }


    public class SelectManyWithDiscarding<TSource, TResult> : OperatorObservableBase<TResult> {
        private readonly Func<TSource, int> identifier;
        private readonly IObservable<TSource> source;
        private readonly Func<TSource, IObservable<TResult>> selector;

        public SelectManyWithDiscarding(IObservable<TSource> source, Func<TSource, int> identifier,
            Func<TSource, IObservable<TResult>> selector) :
            base(source.IsRequiredSubscribeOnCurrentThread()) {
            this.source = source;
            this.selector = selector;
            this.identifier = identifier;
        }

        protected override IDisposable SubscribeCore(IObserver<TResult> observer, IDisposable cancel) {
            return new SelectManyOuterObserver(this, observer, cancel, identifier).Run();
        }

        private class SelectManyOuterObserver : OperatorObserverBase<TSource, TResult> {
            private readonly SelectManyWithDiscarding<TSource, TResult> parent;
            private readonly object gate = new object();

            /// <summary>
            /// Holds sourceDisposable plus one IdentifiedSingleAssignmentDisposable per active
            /// identifier, so a Count of 1 means no inner stream is running.
            /// </summary>
            private CompositeDisposable collectionDisposable;
            private SingleAssignmentDisposable sourceDisposable;
            /// <summary>
            /// Set once the source completes; inner completions read it to decide whether the whole
            /// output may complete.
            /// </summary>
            private bool isStopped;
            private readonly Func<TSource, int> identifier;

            public SelectManyOuterObserver(SelectManyWithDiscarding<TSource, TResult> parent,
                IObserver<TResult> observer, IDisposable cancel, Func<TSource, int> identifier) :
                base(observer, cancel) {
                this.parent = parent;
                this.identifier = identifier;
            }

            public IDisposable Run() {
                collectionDisposable = new CompositeDisposable();
                sourceDisposable = new SingleAssignmentDisposable();
                // The source entry is added before subscribing, so the count is already right even
                // if the source completes synchronously inside Subscribe.
                collectionDisposable.Add(sourceDisposable);
                sourceDisposable.Disposable = parent.source.Subscribe(this);

                // Returning the composite means that disposing the subscription cancels the source
                // and every inner stream together.
                return collectionDisposable;
            }

            public override void OnNext(TSource value) {
                int nextObservableIdentifier;
                IObservable<TResult> nextObservable;
                // A throw from either the selector or the identifier function becomes OnError
                // followed by disposal, and the value is dropped.
                try {
                    nextObservable = parent.selector(value);

                    nextObservableIdentifier = identifier(value);
                } catch (Exception ex) {
                    try {
                        observer.OnError(ex);
                    } finally {
                        Dispose();
                    }

                    return;
                }

                var innerDisposable =
                    new IdentifiedSingleAssignmentDisposable(nextObservableIdentifier);
                // Looks for a live inner stream with the same identifier. With source values keyed
                // 5, 7, 5, the third value cancels the first inner stream and leaves 7 running.
                var previousDisposable = collectionDisposable.FirstOrDefault(disposable =>
                    disposable is IdentifiedSingleAssignmentDisposable identifiedAssignmentDisposable
                    && identifiedAssignmentDisposable.Identifier == nextObservableIdentifier);

                if (previousDisposable != null) {
                    // The old inner subscription is removed from the composite and disposed, so
                    // any late values from it never reach the observer.
                    collectionDisposable.Remove(previousDisposable);
                    previousDisposable.Dispose();
                }

                // The new entry is registered before subscribing, so an inner stream that
                // completes synchronously can still find and remove it.
                collectionDisposable.Add(innerDisposable);

                var selectManyObserver =
                    new SelectMany(this, innerDisposable);

                innerDisposable.Disposable =
                    nextObservable.Subscribe(selectManyObserver);
            }

            /// <summary>
            /// A source error is forwarded under the gate and tears down the source and all inner
            /// streams.
            /// </summary>
            public override void OnError(Exception error) {
                lock (gate) {
                    try {
                        observer.OnError(error);
                    } finally {
                        Dispose();
                    }
                }
            }

            public override void OnCompleted() {
                lock (gate) {
                    isStopped = true;
                    // If only the source entry remains, nothing is pending and completion is
                    // immediate; otherwise only the source is cancelled and the last inner
                    // completion finishes the output.
                    if (collectionDisposable.Count == 1) {
                        try {
                            observer.OnCompleted();
                        } finally {
                            Dispose();
                        }
                    } else {
                        // The disposed source entry stays in the composite, which is why inner
                        // completion waits for a count of 1 rather than 0.
                        sourceDisposable.Dispose();
                    }
                }
            }

            /// <summary>
            /// Each inner stream gets its own SelectMany observer, whose cancel is that stream's
            /// identified entry in the parent composite.
            /// </summary>
            private class SelectMany : OperatorObserverBase<TResult, TResult> {
                private readonly SelectManyOuterObserver parent;
                private readonly IDisposable cancel;

                public SelectMany(SelectManyOuterObserver parent, IDisposable cancel) :
                    base(parent.observer, cancel) {
                    this.parent = parent;
                    this.cancel = cancel;
                }

                public override void OnNext(TResult value) {
                    lock (parent.gate) {
                        // Values are forwarded under the parent's gate so that emissions from
                        // several inner streams do not overlap.
                        observer.OnNext(value);
                    }
                }

                public override void OnError(Exception error) {
                    lock (parent.gate) {
                        try {
                            observer.OnError(error);
                        } finally {
                            // An error from any inner stream disposes the parent, which ends the
                            // source and every other inner stream.
                            parent.Dispose();
                        }
                    }
                }

                public override void OnCompleted() {
                    lock (parent.gate) {
                        // Removing its own entry first lets the count check see it gone. For
                        // example, after the source completes with inner streams 5 and 7 live, the
                        // count is 3; it drops to 2 when 5 completes, and to 1 when 7 completes,
                        // which completes the output.
                        parent.collectionDisposable.Remove(cancel);

                        if (parent.isStopped && parent.collectionDisposable.Count == 1) {
                            try {
                                observer.OnCompleted();
                            } finally {
                                Dispose();
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// A single-assignment disposable tagged with the identifier that OnNext uses to find
            /// and replace the inner subscription for the same key.
            /// </summary>
            public sealed class IdentifiedSingleAssignmentDisposable : IDisposable, ICancelable {
                private readonly object gate = new object();
                public readonly int Identifier;
                private bool disposed;
                private IDisposable current;

                public IdentifiedSingleAssignmentDisposable(int identifier) {
                    Identifier = identifier;
                }

                public bool IsDisposed {
                    get {
                        lock (gate) {
                            return disposed;
                        }
                    }
                }

                public IDisposable Disposable {
                    get { return current; }
                    // The value can be set once: a null value on a live instance is ignored, a
                    // value assigned after disposal is disposed at once, and a second assignment
                    // throws.
                    set {
                        var old = default(IDisposable);
                        bool alreadyDisposed;

                        lock (gate) {
                            alreadyDisposed = disposed;
                            old = current;

                            if (!alreadyDisposed) {
                                if (value == null) return;

                                current = value;
                            }
                        }

                        if (alreadyDisposed && value != null) {
                            value.Dispose();
                            return;
                        }

                        if (old != null)
                            throw new InvalidOperationException("Disposable is already set");
                    }
                }

                /// <summary>
                /// Only the first call disposes the held subscription, and it does so outside the
                /// lock; later calls do nothing.
                /// </summary>
                public void Dispose() {
                    var old = default(IDisposable);

                    lock (gate) {
                        if (!disposed) {
                            disposed = true;
                            old = current;
                            current = null;
                        }
                    }

                    if (old != null)
                        old.Dispose();
                }
            }
        }
    }
}
