/*
 * Models a value that holds exactly one of two types: a LeftEither carrying a T or a RightEither
 * carrying a TR, both built through the From overloads. Callers either branch with Match, which
 * runs the callback for whichever subclass the instance is, or probe one side with TryGetLeft and
 * TryGetRight. Each subclass compares only against its own side, so a left and a right holding
 * equal values never compare equal.
 */
using System;
using System.Collections.Generic;

namespace Domain.Entities
{
    public abstract class Either<T, TR>
    {
        /// <summary>
        /// Dispatches on the runtime subclass, so only one of the two actions runs per call.
        /// </summary>
        public void Match(Action<T> leftMatch, Action<TR> rightMatch)
        {
            if (this is LeftEither<T, TR> left)
            {
                leftMatch(left.Value);
            }
            else if (this is RightEither<T, TR> right)
            {
                rightMatch(right.Value);
            }
        }
        
        /// <summary>
        /// Overload resolution picks the side: a T argument builds a LeftEither and a TR argument
        /// builds a RightEither.
        /// </summary>
        public static Either<T, TR> From(T value) => new LeftEither<T, TR>(value);
        public static Either<T, TR> From(TR value) => new RightEither<T, TR>(value);

        public bool TryGetRight(out TR value)
        {
            if (this is RightEither<T, TR> right)
            {
                value = right.Value;
                return true;
            }

            // On a miss the out value is reset to the type's default, so callers must check the
            // returned flag before using it.
            value = default;
            return false;
        }
        
        public bool TryGetLeft(out T value)
        {
            if (this is LeftEither<T, TR> left)
            {
                value = left.Value;
                return true;
            }

            value = default;
            return false;
        }
    }

    public class LeftEither<T, TR> : Either<T, TR>
    {
        public readonly T Value;
        
        public LeftEither(T value)
        {
            Value = value;
        }
        
        /// <summary>
        /// The as-cast yields null for any other type, including a RightEither with the same type
        /// arguments, so a left holding 5 never equals a right holding 5.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as LeftEither<T, TR>;
            return other != null && Equals(other);
        }
        
        protected bool Equals(LeftEither<T, TR> other) => EqualityComparer<T>.Default.Equals(Value, other.Value);
        
        /// <summary>
        /// Hashes only the held value, which keeps the hash consistent with the value-based
        /// equality above.
        /// </summary>
        public override int GetHashCode() => EqualityComparer<T>.Default.GetHashCode(Value);
    }

    public class RightEither<T, TR> : Either<T, TR>
    {
        public readonly TR Value;
        
        public RightEither(TR value)
        {
            Value = value;
        }

        /// <summary>
        /// Mirrors the left-side rule: only another RightEither with an equal value counts as
        /// equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as RightEither<T, TR>;
            return other != null && Equals(other);
        }

        protected bool Equals(RightEither<T, TR> other) => EqualityComparer<TR>.Default.Equals(Value, other.Value);
        
        public override int GetHashCode() => EqualityComparer<TR>.Default.GetHashCode(Value);
    }
}
