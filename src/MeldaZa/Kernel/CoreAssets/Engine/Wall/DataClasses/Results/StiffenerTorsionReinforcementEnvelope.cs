using System;
using System.Security.Cryptography;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    /// <summary>
    /// Represents Stiffener Torsion Reinforcement Envelope
    /// </summary>
	[Serializable]
    public sealed class StiffenerTorsionReinforcementEnvelope
    {

        /// <summary>
        /// Records one governing combination for torsion together with the Pu, Vu and Tu that
        /// occurred in it. Those three values come from the same combination and must not be mixed
        /// with other combinations.
        /// </summary>
        public StiffenerTorsionReinforcementEnvelope(Int32 stiffenerId, Int32 loadCombinationIndex,  DesignStatus designStatus
            , Single ats, Single al, Single pu, Single vu, Single tu, Single maxSpacing, ShearDirection shearDirection)
        {
            this.StiffenerId = stiffenerId;
            this.LoadCombinationIndex = loadCombinationIndex;
            this.DesignStatus = designStatus;
            this.Ats = ats;
            this.Al = al;
            this.Pu = pu;
            this.Vu = vu;
            this.Tu = tu;
            this.MaxSpacing = maxSpacing;
            this.ShearDirection = shearDirection;
        }

        /// <summary>
        /// Copy constructor. It copies field by field, and every field is a value type or an enum,
        /// so nothing is shared with the source.
        /// </summary>
        public StiffenerTorsionReinforcementEnvelope(StiffenerTorsionReinforcementEnvelope other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }
            this.StiffenerId = other.StiffenerId;
            this.LoadCombinationIndex = other.LoadCombinationIndex;
            this.DesignStatus = other.DesignStatus;
            this.Ats = other.Ats;
            this.Al = other.Al;
            this.Pu = other.Pu;
            this.Vu = other.Vu;
            this.Tu = other.Tu;
            this.MaxSpacing = other.MaxSpacing;
            this.ShearDirection = other.ShearDirection ;
        }

        /// <summary>
        /// Gets the stiffener identifier.
        /// </summary>
        /// <value>The stiffener identifier.</value>
        public Int32 StiffenerId { get; set; }

        /// <summary>
        /// Gets or sets the 1-based wall load combination index that governed this required torsion reinforcement envelope.
        /// </summary>
        /// <value>The 1-based load combination index that governed this required torsion reinforcement envelope.</value>
        public Int32 LoadCombinationIndex { get; set; }

        /// <summary>
        /// Status of the torsion design alone. The summary keeps its own flexure and shear
        /// statuses.
        /// </summary>
        public DesignStatus DesignStatus { get; set; }

        /// <summary>
        /// Gets or sets the totall cross-sectional longitudinal bar required to resist torsion,
        /// of one leg of a closed stirrup resisting torsion within a distance s.
        /// </summary>
        /// <value>The totall cross-sectional longitudinal bar required
        /// to resist torsion, of one leg of a closed stirrup resisting torsion within a distance s.</value>
        public Single Ats { get; set; }

        /// <summary>
        /// Gets or sets the totall longitudinal reinforcement area required to resist torsion.
        /// </summary>
        /// <value>The totall longitudinal reinforcement area required to resist torsion.</value>
        public Single Al { get; set; }

        /// <summary>
        /// Gets or sets the Axial load at factored load of combination
        /// corresponding to max torsion.
        /// </summary>
        /// <value>The Axial load at factored load of combination
        /// corresponding to max torsion.</value>
        public Single Pu { get; set; }

        /// <summary>
        /// Factored shear from the same governing combination as Tu. It is needed because torsion
        /// and shear steel are checked together.
        /// </summary>
        public Single Vu { get; set; }

        /// <summary>
        /// Factored torsion from the governing combination. This is the value that drives Ats and
        /// Al.
        /// </summary>
        public Single Tu { get; set; }

        /// <summary>
        /// Largest stirrup spacing allowed by the torsion check for this stiffener.
        /// </summary>
        public Single MaxSpacing { get; set; }

        /// <summary>
        /// The shear direction that was paired with the torsion demand in the governing
        /// combination.
        /// </summary>
        public ShearDirection ShearDirection { get; set; }
    }
}
