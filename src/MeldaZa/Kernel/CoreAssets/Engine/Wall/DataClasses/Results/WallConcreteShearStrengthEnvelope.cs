using System;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;
namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    /// <summary>
    /// Represents Wall Concrete Shear Strength Envelope
    /// </summary>
	[Serializable]
    public sealed class WallConcreteShearStrengthEnvelope
    {

        /// <summary>
        /// The same type is used for both the in-plane and the out-of-plane lists in Results. Which
        /// list holds an entry tells which kind of shear it is.
        /// </summary>
        public WallConcreteShearStrengthEnvelope(Int32 row, Int32 loadConbinationIndex, SectionCut sectionCut, Single nu, Single mu, Single vu, Single phiVc)
        {
            this.Row = row;
            this.LoadConbinationIndex = loadConbinationIndex;
            this.SectionCut = sectionCut;
            this.Nu = nu;
            this.Mu = mu;
            this.Vu = vu;
            this.PhiVc = phiVc;
        }

        /// <summary>
        /// Copy constructor. Every member is a value type or an enum, so the copy is independent.
        /// </summary>
        public WallConcreteShearStrengthEnvelope(WallConcreteShearStrengthEnvelope other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }
            this.Row = other.Row;
            this.LoadConbinationIndex = other.LoadConbinationIndex;
            this.SectionCut = other.SectionCut;
            this.Nu = other.Nu;
            this.Mu = other.Mu;
            this.Vu = other.Vu;
            this.PhiVc = other.PhiVc;
        }

        /// <summary>
        /// Gets or sets the wall data row index.
        /// </summary>
        /// <value>The wall data row index.</value>
        public Int32 Row { get; set; }

        /// <summary>
        /// A row can appear with more than one section cut. Results sizes each list at two entries
        /// per row.
        /// </summary>
        public SectionCut SectionCut { get; set; }

        /// <summary>
        /// Gets or sets the 1-based load combination index
        /// corresponding to either the concrete out-of-plane shear
        /// or the concrete in-plane shear calculation.
        /// </summary>
        /// <value>The 1-based load combination index
        /// corresponding to either the concrete out-of-plane shear
        /// or the concrete in-plane shear calculation.</value>
        public Int32 LoadConbinationIndex { get; set; }

        /// <summary>
        /// Factored axial force Nu, moment Mu and shear Vu from the governing combination, used
        /// together with PhiVc.
        /// </summary>
        public Single Nu { get; set; }

        public Single Mu { get; set; }

        public Single Vu { get; set; }

        /// <summary>
        /// Factored concrete shear strength, to compare with Vu.
        /// </summary>
        public Single PhiVc { get; set; }
    }
}
