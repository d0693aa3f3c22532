using System;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    /// <summary>
    /// Represents the envelop for node reactions
    /// of all node reactions for a specific node
    /// but all load combinations.
    /// </summary>
    [Serializable]
    public sealed class NodeReactionEnvelope
    {
        /// <summary>
        /// Deep-copies each envelope, so later TrackValue calls on the copy do not change the
        /// source. A null envelope inside the source would be passed straight to the
        /// SingleValueEnvelope copy constructor.
        /// </summary>
        public NodeReactionEnvelope(NodeReactionEnvelope other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }
            this.Fx = new SingleValueEnvelope(other.Fx);
            this.Fy = new SingleValueEnvelope(other.Fy);
            this.Fz = new SingleValueEnvelope(other.Fz);
            this.Mx = new SingleValueEnvelope(other.Mx);
            this.My = new SingleValueEnvelope(other.My);
            this.Mz = new SingleValueEnvelope(other.Mz);
        }

        /// <summary>
        /// Starts with every envelope at zero and combination index 0. See TrackValue for what that
        /// means for sign.
        /// </summary>
        public NodeReactionEnvelope()
        {
        }

        /// <summary>
        /// Get-only properties that are never replaced. Each component keeps its own max-positive
        /// and min-negative values and their combinations.
        /// </summary>
        public SingleValueEnvelope Fx { get; } = new SingleValueEnvelope();

        public SingleValueEnvelope Fy { get; } = new SingleValueEnvelope();

        public SingleValueEnvelope Fz { get; } = new SingleValueEnvelope();

        public SingleValueEnvelope Mx { get; } = new SingleValueEnvelope();

        public SingleValueEnvelope My { get; } = new SingleValueEnvelope();

        public SingleValueEnvelope Mz { get; } = new SingleValueEnvelope();

        /// <summary>
        /// Evaluates if the specified reaction forces and moments
        /// are greater than any converged so far in this class
        /// and stores them as new converged if so.
        /// </summary>
        /// <param name="fx">The x reaction force.</param>
        /// <param name="fy">The y reaction force.</param>
        /// <param name="fz">The z reaction force.</param>
        /// <param name="mx">The x reaction moment.</param>
        /// <param name="my">The y reaction moment.</param>
        /// <param name="mz">The z reaction moment.</param>
        /// <param name="loadCombinationIndex">
        /// Index of the load combination corresponding to the actions
        /// with respect to which reaction forces and moments were calculated.
        /// </param>
        public void UpdateEnvelopes(Single fx, Single fy, Single fz, Single mx, Single my, Single mz, Int32 loadCombinationIndex)
        {
            // Each component is tracked on its own, so the maximum Fx and the maximum Mz may come
            // from different combinations.
            Fx.TrackValue(fx, loadCombinationIndex);
            Fy.TrackValue(fy, loadCombinationIndex);
            Fz.TrackValue(fz, loadCombinationIndex);
            Mx.TrackValue(mx, loadCombinationIndex);
            My.TrackValue(my, loadCombinationIndex);
            Mz.TrackValue(mz, loadCombinationIndex);
        }
    }
}
