using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.DataExchange.DXF.Legacy;
using DxfImport;

namespace DxfEntities
{
    /// <summary>
    /// One header variable: code 9 gives its name ($INSUNITS...), the next pair its value.
    /// </summary>
    internal sealed class HeaderVariable
    {
        public HeaderVariable(List<GroupPair> info)
        {
            CoreUtilities.Guard.RequireNotNull(info, "info",
               MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.DataExchange, "{5C1F0E57-2B7D-4E0A-9C44-7A3B1E6D2F08}");
            VariableName = info.FirstOrDefault(pair => pair.GroupCode == 9)?.GetValueText();
            // A variable without a value pair reads as 0.
            IntValue = DxfHelper.ParseInt(info.FirstOrDefault(pair => pair.GroupCode != 9)?.GetValueText() ?? string.Empty);
        }

        public string VariableName { get; }

        public int IntValue { get; }
    }
}
