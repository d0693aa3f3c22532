using System;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    /// <summary>
    /// Represents the cross sectional forces (NUy, VUx, VUz, MUx, MUy, MUz)
    /// for a wall and a unique load combination.
    /// </summary>
    [Serializable]
    public sealed class CrossSectionalForces
    {
        /// <summary>
        /// The parameter order is vux, nuy, muz, vuz, mux, muy, which is the in-plane group then
        /// the out-of-plane group. It is not alphabetical, so callers must follow this order.
        /// </summary>
        public CrossSectionalForces(Int32 loadCombinationIndex, Int32 rowIndex, SectionCut sectionCut, Single xCentroid, Single vux, Single nuy, Single muz, Single vuz, Single mux, Single muy)
        {
            this.LoadCombinationIndex = loadCombinationIndex;
            this.Row = rowIndex;
            this.SectionCut = sectionCut;
            this.XCentroid = xCentroid;
            this.Vux = vux;
            this.Nuy = nuy;
            this.Muz = muz;
            this.Vuz = vuz;
            this.Mux = mux;
            this.Muy = muy;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CrossSectionalForces" /> class.
        /// </summary>
        /// <param name="other">The other.</param>
        public CrossSectionalForces(CrossSectionalForces other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }
            this.LoadCombinationIndex = other.LoadCombinationIndex;
            this.Row = other.Row;
            this.SectionCut = other.SectionCut;
            this.XCentroid = other.XCentroid;
            this.Vux = other.Vux;
            this.Nuy = other.Nuy;
            this.Muz = other.Muz;
            // Out-of-plane shear. Its pairing with Vux shows the in-plane and out-of-plane split
            // used across this type.
            this.Vuz = other.Vuz;
            this.Mux = other.Mux;
            this.Muy = other.Muy;
        }

        /// <summary>
        /// Gets the load combination corrospoding to the other members of this class.
        /// </summary>
        /// <value>The load combination corrospoding to the other members of this class.</value>
        public Int32 LoadCombinationIndex { get; set; }

        /// <summary>
        /// Gets or sets the wall data row index.
        /// </summary>
        /// <value>The wall data row index.</value>
        public Int32 Row { get; set; }

        /// <summary>
        /// Gets or sets the wall data row section cut.
        /// </summary>
        /// <value>The wall data row section cut.</value>
        public SectionCut SectionCut { get; set; }

        /// <summary>
        /// Gets or sets the X-coordinate of the Centroid of the section.
        /// </summary>
        /// <value>The X-coordinate of Centroid.</value>
        public Single XCentroid { get; set; }

        /// <summary>
        /// Gets or sets the In-Plane Horizontal Shear force.
        /// </summary>
        /// <value>The In-Plane Horizontal Shear.</value>
        public Single Vux { get; set; }

        /// <summary>
        /// Gets or sets the In-Plane Axial force.
        /// </summary>
        /// <value>The In-Plane Axial force.</value>
        public Single Nuy { get; set; }

        /// <summary>
        /// Gets or sets the In-Plane Overturning Moment.
        /// </summary>
        /// <value>The In-Plane Overturning moment.</value>
        public Single Muz { get; set; }

        /// <summary>
        /// Gets or sets the Out-of-Plane Horizontal Shear force.
        /// </summary>
        /// <value>The Out-of-Plane Horizontal Shear.</value>
        public Single Vuz { get; set; }

        /// <summary>
        /// Gets or sets the Out-of-Plane Overturning Moment.
        /// </summary>
        /// <value>The Out-of-Plane Overturning moment.</value>
        public Single Mux { get; set; }

        /// <summary>
        /// Gets or sets the Out-of-Plane Edge (In-Plane Compression/Tension) Moment.
        /// </summary>
        /// <value>The Out-of-Plane Edge (In-Plane Compression/Tension) moment</value>
        public Single Muy { get; set; }
    }
}
