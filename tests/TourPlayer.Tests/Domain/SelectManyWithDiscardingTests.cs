/*
 * Checks that when one inner stream of SelectManyWithDiscarding fails, the subscriber gets that
 * error once and is unsubscribed from the source and from every other inner stream.
 */
using System;
using System.Collections.Generic;
using Domain;
using UniRx;
using Xunit;

namespace TourPlayer.Tests.Domain
{
    public class SelectManyWithDiscardingTests
    {
        [Fact]
        public void AnInnerErrorEndsTheSourceAndTheOtherInners()
        {
            var source = new Subject<int>();
            var inners = new Dictionary<int, Subject<int>>();
            var errors = 0;
            // Every source value creates a fresh inner subject and records it by id, so the test
            // can fail one and inspect another.
            source.SelectManyWithDiscarding(id => id, id => inners[id] = new Subject<int>()).Subscribe(_ => { }, _ => errors++);
            source.OnNext(1);
            source.OnNext(2);

            inners[1].OnError(new Exception("unavailable"));

            Assert.Equal(1, errors);
            Assert.False(source.HasObservers);
            Assert.False(inners[2].HasObservers);
        }
    }
}
