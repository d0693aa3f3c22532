/*
 * Stands for the "--" empty marker in the source; it keeps only a position, and its underlying
 * value is null.
 */
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values;

namespace Sptx.ValueTypes
{
    internal sealed class EmptyValue2 : Value
    {
        public EmptyValue2(FilePosition pos) : base(pos)
        {
        }

        public override string DataTypeName
        {
            get { return "empty value"; }
        }

        /// <summary>
        /// Callers that read GetUnderlyingValue must handle this null.
        /// </summary>
        public override object? GetUnderlyingValue()
        {
            return null;
        }
    }
}
