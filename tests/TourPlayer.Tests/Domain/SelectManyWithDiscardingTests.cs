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
        public void ALaterValueWithTheSameKeyReplacesTheEarlierInner()
        {
            var source = new Subject<(int key, Subject<string> inner)>();
            var seen = new List<string>();
            var completed = false;
            source.SelectManyWithDiscarding(x => x.key, x => x.inner).Subscribe(seen.Add, () => completed = true);
            var firstOfKey1 = new Subject<string>();
            var secondOfKey1 = new Subject<string>();
            var key2 = new Subject<string>();

            source.OnNext((1, firstOfKey1));
            source.OnNext((2, key2));
            firstOfKey1.OnNext("a");
            source.OnNext((1, secondOfKey1));
            firstOfKey1.OnNext("dropped");
            secondOfKey1.OnNext("b");
            key2.OnNext("c");
            source.OnCompleted();
            secondOfKey1.OnCompleted();

            Assert.False(completed);
            key2.OnCompleted();
            Assert.True(completed);
            Assert.Equal(new[] {"a", "b", "c"}, seen);
        }

        [Fact]
        public void AThrowingSelectorEndsTheStream()
        {
            var source = new Subject<int>();
            Exception error = null;
            source.SelectManyWithDiscarding<int, int>(x => x, x => throw new InvalidOperationException("bad"))
                .Subscribe(_ => { }, e => error = e);

            source.OnNext(1);

            Assert.IsType<InvalidOperationException>(error);
        }
    }
}
