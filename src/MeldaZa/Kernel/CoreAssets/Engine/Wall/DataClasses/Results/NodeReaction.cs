using System;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    /// <summary>
    /// Represents the node reactions (Fx, Fy, Fz, Mx, My, Mz) for a wall and a unique load combination.
    /// </summary>
    [Serializable]
    public sealed class NodeReaction
    {
        /// <summary>
        /// Leaves NodeId null. This form fits sums, such as SumOfRactionsAtCenterOfGravity, that
        /// belong to no single node.
        /// </summary>
        public NodeReaction(Int32 loadCombinationIndex)
        {
            this.LoadCombinationIndex = loadCombinationIndex;
        }

        /// <summary>
        /// Reaction for one node. Forces stay at zero and ValuesHasSet stays false until SetValues
        /// is called.
        /// </summary>
        public NodeReaction(Int32 loadCombinationIndex, Int32 nodeId)
        {
            this.LoadCombinationIndex = loadCombinationIndex;
            this.NodeId = nodeId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NodeReaction"/> class.
        /// </summary>
        /// <param name="other">The other node reaction.</param>
        public NodeReaction(NodeReaction other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }
            this.LoadCombinationIndex = other.LoadCombinationIndex;
            this.NodeId = other.NodeId;
            this.Fx = other.Fx;
            this.Fy = other.Fy;
            this.Fz = other.Fz;
            this.Mx = other.Mx;
            this.My = other.My;
            this.Mz = other.Mz;
            this.ValuesHasSet = other.ValuesHasSet;
        }

        /// <summary>
        /// Leaves NodeId null, LoadCombinationIndex at 0 and ValuesHasSet false.
        /// </summary>
        public NodeReaction()
        {
        }

        /// <summary>
        /// Gets the load combination corrospoding to the support reactions.
        /// </summary>
        /// <value>The load combination 1-base index corrospoding to the support reactions.</value>
        public Int32 LoadCombinationIndex { get; set; }

        /// <summary>
        /// The node identifier
        /// </summary>
        public Int32? NodeId { get; set; }

        /// <summary>
        /// Gets or sets the x reaction force.
        /// </summary>
        /// <value>The reaction x-Fx.</value>
        public Single Fx { get; set; }

        /// <summary>
        /// Gets or sets the y reaction force.
        /// </summary>
        /// <value>The reaction y-Fy.</value>
        public Single Fy { get; set; }

        /// <summary>
        /// Gets or sets the z reaction force.
        /// </summary>
        /// <value>The reaction z-Fz.</value>
        public Single Fz { get; set; }

        /// <summary>
        /// Gets or sets the x reaction moment.
        /// </summary>
        /// <value>The reaction x-Mx.</value>
        public Single Mx { get; set; }

        /// <summary>
        /// Gets or sets the y reaction moment.
        /// </summary>
        /// <value>The reaction y-My.</value>
        public Single My { get; set; }

        /// <summary>
        /// Gets or sets the z reaction moment.
        /// </summary>
        /// <value>The reaction z-Mz.</value>
        public Single Mz { get; set; }

        /// <summary>
        /// Lets a caller tell a true all-zero reaction from one that was never written. Only
        /// SetValues and the copy constructor set it.
        /// </summary>
        public Boolean ValuesHasSet { get; set; }

        /// <summary>
        /// Writes all six components together and marks the reaction as set. Assigning the
        /// properties one by one leaves the flag false.
        /// </summary>
        public void SetValues(Single fx, Single fy, Single fz, Single mx, Single my, Single mz)
        {
            Fx = fx;
            Fy = fy;
            Fz = fz;
            Mx = mx;
            My = my;
            Mz = mz;
            ValuesHasSet = true;
        }
    }
}
