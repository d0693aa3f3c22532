using System;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    /// <summary>
    /// Represents the three (3) stresses (NUxx, NUyy, and NUxy) and
    /// the three (3) differential moments (MUxx, MUyy, and MUxy) of a wall.
    /// </summary>
    [Serializable]
    public sealed class ElementInternalForcesAndMoments
    {
        /// <summary>
        /// One result row per element per combination. Results reserves combinations × area
        /// elements rows.
        /// </summary>
        public ElementInternalForcesAndMoments(Int32 combinationIndex, Int32 elementId, Single nxx, Single nyy, Single nxy, Single mxx, Single myy, Single mxy)
        {
            this.CombinationIndex = combinationIndex;
            this.ElementId = elementId;
            this.Nxx = nxx;
            this.Nyy = nyy;
            this.Nxy = nxy;
            this.Mxx = mxx;
            this.Myy = myy;
            this.Mxy = mxy;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementInternalForcesAndMoments" /> class.
        /// </summary>
        /// <param name="other">The other.</param>
        public ElementInternalForcesAndMoments(ElementInternalForcesAndMoments other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }
            this.CombinationIndex = other.CombinationIndex;
            this.ElementId = other.ElementId;
            this.Nxx = other.Nxx;
            this.Nyy = other.Nyy;
            this.Nxy = other.Nxy;
            this.Mxx = other.Mxx;
            this.Myy = other.Myy;
            this.Mxy = other.Mxy;
        }

        /// <summary>
        /// Gets the combination index corresponding to the other members of this class.
        /// </summary>
        /// <value>The combination index corresponding to the other members of this class.</value>
        public Int32 CombinationIndex { get; set; }

        /// <summary>
        /// Gets the element identifier to which the corresponding result belongs.
        /// </summary>
        /// <value>The element identifier.</value>
        public Int32 ElementId { get; set; }

        /// <summary>
        /// Nxx, Nyy and Nxy are in-plane membrane forces per unit length. Mxx, Myy and Mxy are the
        /// plate moments for the same element and combination.
        /// </summary>
        public Single Nxx { get; set; }

        public Single Nyy { get; set; }

        public Single Nxy { get; set; }

        public Single Mxx { get; set; }

        public Single Myy { get; set; }

        public Single Mxy { get; set; }
    }
}
