using System;
using System.Collections.Generic;
using Domain;
using Domain.Entities;
using UniRx;
using Xunit;

namespace TourPlayer.Tests.Domain
{
    public class EitherTests
    {
        [Fact]
        public void MatchRunsOnlyTheSideThatHoldsTheValue()
        {
            var calls = new List<string>();
            Either<Exception, int>.From(5).Match(e => calls.Add("left"), v => calls.Add("right " + v));
            Either<Exception, int>.From(new Exception("x")).Match(e => calls.Add("left " + e.Message), v => calls.Add("right"));

            Assert.Equal(new[] {"right 5", "left x"}, calls);
        }

        [Fact]
        public void EqualityNeedsTheSameSideAndValue()
        {
            Assert.Equal(Either<int, int?>.From(1), Either<int, int?>.From(1));
            Assert.NotEqual<object>(Either<int, long>.From(1), Either<int, long>.From(1L));
            Assert.False(Either<string, int>.From("a").TryGetRight(out var right));
            Assert.Equal(0, right);
        }

        [Fact]
        public void WhereRightDropsLeftValues()
        {
            var subject = new Subject<Either<string, int>>();
            var seen = new List<int>();
            var mapped = new List<string>();
            subject.WhereRight().Subscribe(seen.Add);
            subject.SelectEither(l => "L" + l, r => "R" + r).Subscribe(mapped.Add);

            subject.OnNext(Either<string, int>.From(1));
            subject.OnNext(Either<string, int>.From("bad"));
            subject.OnNext(Either<string, int>.From(2));

            Assert.Equal(new[] {1, 2}, seen);
            Assert.Equal(new[] {"R1", "Lbad", "R2"}, mapped);
        }
    }
}
