/*
 * Holds one of two values plus a private tag that records which constructor set it. TryGetFirst
 * and TryGetSecond return the stored value only when the tag matches, and GetValue boxes whichever
 * value is set. A default instance has the tag First with a default first value, since Case.First
 * is 0.
 */
namespace Unions
{
    internal readonly struct Either<T0, T1> : IUnion
    {
        private readonly T0 _value0;
        private readonly T1 _value1;
        private readonly Case _tag;

        public Either(T0 value0)
        {
            _value0 = value0;
            _value1 = default;
            _tag = Case.First;
        }

        public Either(T1 value1)
        {
            _value0 = default;
            _value1 = value1;
            _tag = Case.Second;
        }
        
        public static Either<T0, T1> From(T0 _value0) => new Either<T0, T1>(_value0);

        public static Either<T0, T1> From2(T1 _value1) => new Either<T0, T1>(_value1);

        public bool TryGetFirst(out T0 value)
        {
            bool isT0 = _tag == Case.First;
            // On a mismatch the out value is default, so the bool result must be checked before
            // the value is used.
            value = isT0 ? _value0 : default;
            return isT0;
        }

        public bool TryGetSecond(out T1 value)
        {
            bool isT1 = _tag == Case.Second;
            value = isT1 ? _value1 : default;
            return isT1;
        }

        public object GetValue() =>
            _tag == Case.First ? _value0 as object : _value1;

        private enum Case
        {
            First = 0,
            Second = 1,
        }
    }
}
