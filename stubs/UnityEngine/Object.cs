// Stand-in for UnityEngine.Object: a named engine object that can be destroyed.
namespace UnityEngine
{
    public partial class Object
    {
        public virtual string name { get; set; }

        internal bool destroyed;

        /// <summary>
        /// Name only; Unity adds the type in parentheses.
        /// </summary>
        public override string ToString() => name ?? GetType().Name;

        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            var aNull = ReferenceEquals(a, null) || a.destroyed;
            var bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;

        public override int GetHashCode() => base.GetHashCode();
    }
}
