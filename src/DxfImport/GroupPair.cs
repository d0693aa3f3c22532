using System.Collections.Generic;

namespace DxfImport
{
    /// <summary>
    /// One DXF group: the code line and the value line after it. The value is kept as characters
    /// so a trailing control character can be dropped in place.
    /// </summary>
    internal sealed class GroupPair
    {
        public GroupPair(int groupCode, string value)
        {
            GroupCode = groupCode;
            // At the end of the stream the value line is null and reads as empty.
            Value = new List<char>(value ?? string.Empty);
        }

        public int GroupCode { get; }

        public List<char> Value { get; }

        /// <summary>
        /// The value as text.
        /// </summary>
        public string GetValueText()
        {
            return new string(Value.ToArray());
        }
    }
}
