/*
 * Holds a parsed double value with its position in the source; its type name is "double" and its
 * underlying value is the double boxed as an object.
 */
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values;

namespace Sptx.ValueTypes
{
    internal sealed class DoubleValue : Value
    {
        private readonly double _value;

        public DoubleValue(double value, FilePosition pos) : base(pos)
        {
            _value = value;
        }

        public double Value
        {
            get { return _value; }
        }

        public override string DataTypeName
        {
            get { return "double"; }
        }

        public override object GetUnderlyingValue()
        {
            return Value;
        }
    }
}
