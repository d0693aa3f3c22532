/*
 * Holds a parsed string value with its position in the source; quotes have already been removed by
 * the value parser, and both quoted strings and bare identifiers arrive here.
 */
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values;

namespace Sptx.ValueTypes
{
    internal sealed class StringValue : Value
    {
        private readonly string _value;

        public StringValue(string value, FilePosition pos) : base(pos)
        {
            _value = value;
        }

        public string Value
        {
            get { return _value; }
        }

        public override string DataTypeName
        {
            get { return "string"; }
        }

        public override object GetUnderlyingValue()
        {
            return Value;
        }
    }
}
