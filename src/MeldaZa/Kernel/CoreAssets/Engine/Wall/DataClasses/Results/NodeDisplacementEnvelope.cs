using System;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    /// <summary>
    /// Represents the envelop for displacements (Dx, Dy, Dz)
    /// of all displacements for a specific node but all load combination.
    /// Rotations are not represented in this envelop since
    /// only translational DOFSs are modeled for wall analysis.
    /// </summary>
    [Serializable]
    public sealed class NodeDisplacementEnvelope
    {
        /// <summary>
        /// Starts empty with NodeId 0. The caller sets NodeId.
        /// </summary>
        public NodeDisplacementEnvelope()
        {
        }

        /// <summary>
        /// Deep copy. Each envelope is rebuilt, so the copy and the source update independently.
        /// </summary>
        public NodeDisplacementEnvelope(NodeDisplacementEnvelope other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }
            this.NodeId = other.NodeId;
            this.Dx = new SingleValueEnvelope(other.Dx);
            this.Dy = new SingleValueEnvelope(other.Dy);
            this.Dz = new SingleValueEnvelope(other.Dz);
        }

        /// <summary>
        /// Gets the node identifier.
        /// </summary>
        /// <value>The node identifier.</value>
        public Int32 NodeId { get; set; }

        /// <summary>
        /// Only translations are enveloped. Rx, Ry and Rz on NodeDisplacement have no envelope.
        /// </summary>
        public SingleValueEnvelope Dx { get; } = new SingleValueEnvelope();

        public SingleValueEnvelope Dy { get; } = new SingleValueEnvelope();

        public SingleValueEnvelope Dz { get; } = new SingleValueEnvelope();

        /// <summary>
        /// Evaluates if the specified displacements are
        /// greater than any converged so far in this class
        /// and stores them as new converged if so.
        /// </summary>
        /// <param name="dx">The x displacement.</param>
        /// <param name="dy">The y displacement.</param>
        /// <param name="dz">The z displacement.</param>
        /// <param name="loadCombinationIndex">
        /// Index of the load combination corresponding to the actions
        /// with respect to which displacements were calculated.
        /// </param>
        public void UpdateDisplacementEnvelopes(Single dx, Single dy, Single dz, Int32 loadCombinationIndex)
        {
            // Each axis records its own governing combination independently of the others.
            Dx.TrackValue(dx, loadCombinationIndex);
            Dy.TrackValue(dy, loadCombinationIndex);
            Dz.TrackValue(dz, loadCombinationIndex);
        }
    }
}
