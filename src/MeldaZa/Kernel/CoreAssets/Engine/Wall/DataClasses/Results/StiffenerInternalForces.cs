using System;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    /// <summary>
    /// Represents the six internal forces -three end forces (Nx, Vy, Vz) and three end moments (Tx, My, Mz)- for a stiffener.
    /// </summary>
    [Serializable]
    public sealed class StiffenerInternalForces
    {
        /// <summary>
        /// Takes the six start values and then the six end values, each group in the order Nx, Vy,
        /// Vz, Tx, My, Mz. Swapping the groups would swap the ends without any error.
        /// </summary>
        public StiffenerInternalForces(Int32 combinationIndex, Int32 stiffenerElementId
                    , Single nxStart, Single vyStart, Single vzStart, Single txStart, Single bmyStart, Single bmzStart
                    , Single nxEnd, Single vyEnd, Single vzEnd, Single txEnd, Single bmyEnd, Single bmzEnd)
        {
            CombinationIndex = combinationIndex;
            StiffenerElementId = stiffenerElementId;
            StartForces = new StiffenerNodeInternalForces(nxStart, vyStart, vzStart, txStart, bmyStart, bmzStart);
            EndForces = new StiffenerNodeInternalForces(nxEnd, vyEnd, vzEnd, txEnd, bmyEnd, bmzEnd);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StiffenerInternalForces" /> class.
        /// </summary>
        /// <param name="other">The other.</param>
        public StiffenerInternalForces(StiffenerInternalForces other)
        {
            CombinationIndex = other.CombinationIndex;
            StiffenerElementId = other.StiffenerElementId;
            StartForces = new StiffenerNodeInternalForces(other.StartForces);
            EndForces = new StiffenerNodeInternalForces(other.EndForces);
        }

        /// <summary>
        /// Gets the combination index corresponding to the other members of this class.
        /// </summary>
        /// <value>The combination index corresponding to the other members of this class.</value>
        public Int32 CombinationIndex { get; set; }

        /// <summary>
        /// Gets or sets the stiffener element (line element) identifier.
        /// </summary>
        /// <value>The stiffener element identifier.</value>
        public Int32 StiffenerElementId { get; set; }

        /// <summary>
        /// Gets or sets the start forces corresponding to the start node of a stiffener.
        /// </summary>
        /// <value>The forces at the start of a stiffener.</value>
        public StiffenerNodeInternalForces StartForces { get; set; }

        /// <summary>
        /// Gets or sets the end forces corresponding to the end node of a stiffener.
        /// </summary>
        /// <value>The forces at the end of a stiffener.</value>
        public StiffenerNodeInternalForces EndForces { get; set; }
    }
}
