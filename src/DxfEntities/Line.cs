using System.Collections.Generic;
using MeldaZa.CoreAssets.DataExchange.DXF.Legacy;
using DxfImport;

namespace DxfEntities
{
    /// <summary>
    /// A line: the base class reads the start point, codes 11 and 21 give the end point, which
    /// widens the bounds.
    /// </summary>
    internal sealed class Line : DxfEntity
    {
        public Line(List<GroupPair> info)
            : base(info)
        {
            double endX = X;
            double endY = Y;
            foreach (GroupPair pair in info)
            {
                switch (pair.GroupCode)
                {
                    case 11:
                        endX = DxfHelper.ParseDouble(pair.GetValueText());
                        break;
                    case 21:
                        endY = DxfHelper.ParseDouble(pair.GetValueText());
                        break;
                }
            }

            ExpandBounds(endX, endY);
        }
    }
}
