using System.Collections.Generic;
using MeldaZa.CoreAssets.DataExchange.DXF.Legacy;
using DxfImport;

namespace DxfEntities
{
    /// <summary>
    /// A circle.
    /// </summary>
internal sealed class Circle2 : DxfEntity
    {
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Circle2">Circle</see> class.
        /// </summary>
        /// <param name="info">The information.</param>
        public Circle2(List<GroupPair> info) : base(info)
        {
            // Drops the point bounds from the base constructor and replaces them with the square
            // around the circle, for example centre (0,0) and radius 2 give -2..2 in both axes.
            ResetBounds();
            foreach (GroupPair info2 in info)
            {
                // Each code 40 widens the bounds further; without code 40 the radius is 0 and the
                // bounds stay inverted.
                if (info2.GroupCode == 40)
                {
                    Radius = DxfHelper.ParseDouble(info2.GetValueText());
                    ExpandBounds(X + Radius, Y + Radius);
                    ExpandBounds(X - Radius, Y - Radius);
                }
            }
        }
        #endregion
        #region Public Properties

        /// <summary>
        /// Gets the radius.
        /// </summary>
        /// <value>The radius.</value>
        public double Radius
        {
            get { return radius; }
            private set { radius = value; }
        }
        #endregion
        #region Fields

        private double radius;
        #endregion
    }
}
