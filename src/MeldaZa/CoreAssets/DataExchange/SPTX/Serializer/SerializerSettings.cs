using System;
using System.Collections.Generic;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Serializer
{
    /// <summary>
    /// Helper class which help DynamicDataTypes property or field which be a DynamicDataType 
    /// </summary>
    internal sealed class SerializerSettings
    {
        /// <summary>
        /// Names of tables whose column types vary from row to row.
        /// </summary>
        public List<string> TablesWithDynamicDataTypes { get; } = new List<string>();
        /// <summary>
        /// Keyed by table name; gives where the line spacing rule columns sit in each line of that
        /// table.
        /// </summary>
        public Dictionary<string, LineSpacingRule> TableLineSpacingRulesSet { get; } = new Dictionary<string, LineSpacingRule>();
        /// <summary>
        /// The default
        /// </summary>
        private static readonly SerializerSettings s_default = new SerializerSettings();
        public static SerializerSettings Default
        {
            get
            {
                return s_default;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializerSettings" /> class.
        /// </summary>
        public SerializerSettings()
        {
        }


    }

    /// <summary>
    /// Represent Table with dynamic columns set
    /// </summary>
    internal sealed class LineSpacingRule
    {
        /// <summary>
        /// Gets the "line_spacing_rule" column start index in the Line
        /// </summary>
        /// <value>Start Index</value>
        public int Start { get; set; }

        /// <summary>
        /// Gets The column index after the "line_spacing_rule" dynamic columns *
        /// </summary>
        public int AfterLine { get; set; }
    }


}
