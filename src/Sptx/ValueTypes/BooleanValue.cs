/*
 * Holds a parsed boolean value with its position in the source; its type name is "boolean" and its
 * underlying value is the bool boxed as an object.
 */
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values;

namespace Sptx.ValueTypes
{
    internal sealed class BooleanValue : Value
    {
        private readonly bool _value;

        public BooleanValue(bool value, FilePosition pos) : base(pos)
        {
            _value = value;
        }

        public bool Value
        {
            get { return _value; }
        }

        public override string DataTypeName
        {
            get { return "boolean"; }
        }

        public override object GetUnderlyingValue()
        {
            return Value;
        }
    }
}
