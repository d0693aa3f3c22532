/*
 * Records the governing shear reinforcement for one stiffener in two directions, y and z. Each
 * direction has its own load combination index, Avs, maximum spacing and the axial, shear and
 * torsion actions Pu, Vu and Tu at that combination. The two directions can be governed by
 * different load combinations, but one DesignStatus covers both. Results keeps these in a list
 * whose initial capacity is the model's line element count.
 */
using System;


namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    /// <summary>
    /// Represents Stiffener Shear Reinforcement Envelope
    /// </summary>
	[Serializable]
    public sealed class StiffenerShearReinforcementEnvelope
    {

        /// <summary>
        /// The parameter order differs from the property layout. Both load combination indices come
        /// first, then the design status, then five y values and five z values, each group in the
        /// order Avs, MaxSpacing, Pu, Vu, Tu. Every property is assigned without validation.
        /// </summary>
        public StiffenerShearReinforcementEnvelope(Int32 stiffenerId, Int32 loadConbinationIndex_y, Int32 loadConbinationIndex_z ,DesignStatus designStatus, Single avs_y, Single maxSpacing_y, Single pu_y, Single vu_y, Single tu_y, Single avs_z, Single maxSpacing_z, Single pu_z, Single vu_z, Single tu_z)
        {
            this.StiffenerId = stiffenerId;
            this.DesignStatus = designStatus;
            this.LoadConbinationIndex_y = loadConbinationIndex_y;
            this.Avs_y = avs_y;
            this.MaxSpacing_y = maxSpacing_y;
            this.Pu_y = pu_y;
            this.Vu_y = vu_y;
            this.Tu_y = tu_y;
            this.LoadConbinationIndex_z = loadConbinationIndex_z;
            this.Avs_z = avs_z;
            this.MaxSpacing_z = maxSpacing_z;
            this.Pu_z = pu_z;
            this.Vu_z = vu_z;
            this.Tu_z = tu_z;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null source; otherwise copies all fourteen
        /// properties.
        /// </summary>
        public StiffenerShearReinforcementEnvelope(StiffenerShearReinforcementEnvelope other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }
            this.StiffenerId = other.StiffenerId;
            this.DesignStatus = other.DesignStatus;
            this.LoadConbinationIndex_y = other.LoadConbinationIndex_y;
            this.Avs_y = other.Avs_y;
            this.MaxSpacing_y = other.MaxSpacing_y;
            this.Pu_y = other.Pu_y;
            this.Vu_y = other.Vu_y;
            this.Tu_y = other.Tu_y;
            this.LoadConbinationIndex_z = other.LoadConbinationIndex_z;
            this.Avs_z = other.Avs_z;
            this.MaxSpacing_z = other.MaxSpacing_z;
            this.Pu_z = other.Pu_z;
            this.Vu_z = other.Vu_z;
            this.Tu_z = other.Tu_z;
        }

        /// <summary>
        /// This is the load combination that governed the y-direction values;
        /// LoadConbinationIndex_z does the same for the z values.
        /// </summary>
        public Int32 LoadConbinationIndex_y { get; set; }
        public Int32 LoadConbinationIndex_z { get; set; }
        /// <summary>
        /// Gets the stiffener identifier.
        /// </summary>
        /// <value>The stiffener identifier.</value>
        public Int32 StiffenerId { get; set; }

        public DesignStatus DesignStatus { get; set; }

        public Single Avs_y { get; set; }

        public Single MaxSpacing_y { get; set; }

        public Single Pu_y { get; set; }

        public Single Vu_y { get; set; }

        public Single Tu_y { get; set; }

        public Single Avs_z { get; set; }

        public Single MaxSpacing_z { get; set; }

        public Single Pu_z { get; set; }

        public Single Vu_z { get; set; }

        public Single Tu_z { get; set; }

    }
}
