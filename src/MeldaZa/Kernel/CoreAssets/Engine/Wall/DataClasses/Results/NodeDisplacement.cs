using System;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    /// <summary>
    /// Represents the node displacements
    /// for a wall and a unique load combination.
    /// </summary>
    [Serializable]
    public sealed class NodeDisplacement
    {
        /// <summary>
        /// Sets the displacements and rotations first, then the identifiers. The order has no
        /// effect because every assignment is independent.
        /// </summary>
        public NodeDisplacement(Int32 combinationIndex, Int32 nodeId, Single dx, Single dy, Single dz, Single rx, Single ry, Single rz)
        {
            Dx = dx;
            Dy = dy;
            Dz = dz;
            Rx = rx;
            Ry = ry;
            Rz = rz;
            this.CombinationIndex = combinationIndex;
            this.NodeId = nodeId;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="NodeDisplacement"/> class.
        /// </summary>
        /// <param name="other">The other.</param>
        public NodeDisplacement(NodeDisplacement other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }
            this.Dx = other.Dx;
            this.Dy = other.Dy;
            this.Dz = other.Dz;
            this.Rx = other.Rx;
            this.Ry = other.Ry;
            this.Rz = other.Rz;
            this.CombinationIndex = other.CombinationIndex;
            this.NodeId = other.NodeId;
        }

        /// <summary>
        /// Gets the load combination corrospoding to the other members of this class.
        /// </summary>
        /// <value>The load combination corrospoding to the other members of this class.</value>
        public Int32 CombinationIndex { get; set; }

        /// <summary>
        /// Gets the node identifier.
        /// </summary>
        /// <value>The node identifier.</value>
        public Int32 NodeId { get; set; }

        /// <summary>
        /// Gets or sets the x displacement.
        /// </summary>
        /// <value>The x displacement.</value>
        public Single Dx { get; set; }

        /// <summary>
        /// Gets or sets the y displacement.
        /// </summary>
        /// <value>The y displacement.</value>
        public Single Dy { get; set; }

        /// <summary>
        /// Gets or sets the z displacement.
        /// </summary>
        /// <value>The z displacement.</value>
        public Single Dz { get; set; }

        /// <summary>
        /// Gets or sets the x rotation.
        /// </summary>
        /// <value>The x rotation.</value>
        public Single Rx { get; set; }

        /// <summary>
        /// Gets or sets the y rotation.
        /// </summary>
        /// <value>The y rotation.</value>
        public Single Ry { get; set; }

        /// <summary>
        /// Gets or sets the z rotation.
        /// </summary>
        /// <value>The z rotation.</value>
        public Single Rz { get; set; }
    }
}
