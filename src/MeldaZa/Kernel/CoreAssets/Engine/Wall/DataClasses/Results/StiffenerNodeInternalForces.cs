using System;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    /// <summary>
    /// Represents a set of six internal forces -three end forces (Nx, Vy, Vz) and three end moments (Tx, My, Mz)-
    /// for a stiffener at one end (start or end of the stiffener).
    /// </summary>
    [Serializable]
    public sealed class StiffenerNodeInternalForces
    {
        /// <summary>
        /// The arguments are stored in the same order they arrive. BMy and BMz are bending moments,
        /// kept apart from the torsion Tx.
        /// </summary>
        public StiffenerNodeInternalForces(Single nx, Single vy, Single vz, Single tx, Single bmy, Single bmz)
        {
            Nx = nx;
            Vy = vy;
            Vz = vz;
            Tx = tx;
            BMy = bmy;
            BMz = bmz;
        }

        /// <summary>
        /// Copy constructor. Every member is a value type, so the copy is independent.
        /// </summary>
        public StiffenerNodeInternalForces(StiffenerNodeInternalForces other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }
            Nx = other.Nx;
            Vy = other.Vy;
            Vz = other.Vz;
            Tx = other.Tx;
            BMy = other.BMy;
            BMz = other.BMz;
        }

        /// <summary>
        /// Gets or sets The x-axial force.
        /// </summary>
        /// <value>The Nx.</value>
        public Single Nx { get; set; }

        /// <summary>
        /// Gets or sets the y-shear force.
        /// </summary>
        /// <value>The Py.</value>
        public Single Vy { get; set; }

        /// <summary>
        /// Gets or sets the z-shear force.
        /// </summary>
        /// <value>The Pz.</value>
        public Single Vz { get; set; }

        /// <summary>
        /// Gets or sets the x-torsion moment.
        /// </summary>
        /// <value>The Mx or Tx.</value>
        public Single Tx { get; set; }

        /// <summary>
        /// Gets or sets the y-bending moment.
        /// </summary>
        /// <value>The My.</value>
        public Single BMy { get; set; }

        /// <summary>
        /// Gets or sets the z-bending moment.
        /// </summary>
        /// <value>The Mz.</value>
        public Single BMz { get; set; }
    }
}
