/*
 * Holds a parsed 32-bit integer value with its position in the source; its type name is "integer"
 * and its underlying value is the int boxed as an object.
 */
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values;

namespace Sptx.ValueTypes
{
    internal sealed class IntegerValue : Value
    {
        private readonly int _value;

        public IntegerValue(int value, FilePosition pos) : base(pos)
        {
            _value = value;
        }

        public int Value
        {
            get { return _value; }
        }

        public override string DataTypeName
        {
            get { return "integer"; }
        }

        public override object GetUnderlyingValue()
        {
            return Value;
        }
    }
}
