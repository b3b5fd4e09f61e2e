/*
 * Wraps Semver's SemVersion in the app's own type so callers can compare versions with the usual
 * operators. Every operator goes through CompareTo, which uses precedence order.
 */
using System;

namespace Domain.Entities
{
    /// <summary>
    /// A semantic version "major.minor.patch"; parsing and ordering come from the Semver package.
    /// </summary>
    public class SemVersion : IComparable<SemVersion>
    {
        private readonly Semver.SemVersion version;

        public SemVersion(int major, int minor, int patch) : this(new Semver.SemVersion(major, minor, patch))
        {
        }

        private SemVersion(Semver.SemVersion version)
        {
            this.version = version;
        }

        /// <summary>
        /// SemVersionStyles.Any lets Parse accept loose text, so "2.1" reads as 2.1.0; text it
        /// cannot read throws.
        /// </summary>
        public static SemVersion Parse(string text) =>
            new SemVersion(Semver.SemVersion.Parse(text, Semver.SemVersionStyles.Any));

        public static explicit operator SemVersion(string text) => Parse(text);

        /// <summary>
        /// Precedence ignores build metadata, so 1.0.0+a and 1.0.0+b compare as equal; a null
        /// operand throws.
        /// </summary>
        public int CompareTo(SemVersion other) => version.ComparePrecedenceTo(other.version);

        public static bool operator <(SemVersion a, SemVersion b) => a.CompareTo(b) < 0;
        public static bool operator >(SemVersion a, SemVersion b) => a.CompareTo(b) > 0;
        public static bool operator <=(SemVersion a, SemVersion b) => a.CompareTo(b) <= 0;
        public static bool operator >=(SemVersion a, SemVersion b) => a.CompareTo(b) >= 0;

        public override string ToString() => version.ToString();
    }
}
