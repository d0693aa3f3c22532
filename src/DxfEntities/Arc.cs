/*
 * Reads an arc's radius (group code 40), start angle (50) and end angle (51) from its group pairs,
 * after the base constructor has already taken the centre, layer and line type from the same
 * pairs. Its bounds are the square around the whole circle, not only the swept part.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.DataExchange.DXF.Legacy;
using DxfImport;

namespace DxfEntities
{
    /// <summary>Arc</summary>
internal sealed class Arc : DxfEntity
    {
        #region Constructors
        
        public Arc(List<GroupPair> info)
            : base(info)
        {
            // Discards the bounds the base gathered from the centre point, so only the
            // radius-based box remains; with no code 40 pair the bounds stay in their reset,
            // inverted state.
            ResetBounds();
            foreach (GroupPair info2 in info)
            {
                switch (info2.GroupCode)
                {
                    case 51:
                        EndAngle = DxfHelper.ParseDouble(info2.GetValueText());
                        break;
                    case 50:
                        StartAngle = DxfHelper.ParseDouble(info2.GetValueText());
                        break;
                    case 40:
                        Radius = DxfHelper.ParseDouble(info2.GetValueText());
                        ExpandBounds(X + Radius, Y + Radius);
                        ExpandBounds(X - Radius, Y - Radius);
                        break;
                }
            }
        }
        #endregion
        #region Public Properties

        public double Radius
        {
            get { return radius; }
            private set { radius = value; }
        }

        public double StartAngle
        {
            get { return startAngle; }
            private set { startAngle = value; }
        }

        public double EndAngle
        {
            get { return endAngle; }
            private set { endAngle = value; }
        }
        #endregion
        #region Fields

        private double radius;
        private double startAngle;
        private double endAngle;
        #endregion
    }
}
