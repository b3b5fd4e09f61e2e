/*
 * These extensions adapt streams of Either values, either mapping each side with its own function
 * or keeping only right values and unwrapping them.
 */
using System;
using Domain.Entities;
using UniRx;

namespace Domain {
    public static class EitherObservableExtensions {
        public static IObservable<TB> SelectEither<T, TR, TB>(this IObservable<Either<T, TR>> obs,
            Func<T, TB> leftEither,
            Func<TR, TB> rightEither) =>
            obs.Select(either => {
                if (either is LeftEither<T, TR> left) {
                    return leftEither(left.Value);
                }

                // Any value that is not a LeftEither is cast to RightEither, so a third Either
                // subtype would throw InvalidCastException here.
                return rightEither(((RightEither<T, TR>) either).Value);
            });

        /// <summary>
        /// Left values are dropped silently, so errors never reach subscribers of this stream.
        /// </summary>
        public static IObservable<TR> WhereRight<T, TR>(this IObservable<Either<T, TR>> obs) =>
            obs.Where(either => either is RightEither<T, TR>)
                .Select(either => ((RightEither<T, TR>) either).Value);
    }
}
