using System;


namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    /// <summary>
    /// Represents Stiffener Flexure Reinforcement Envelope
    /// </summary>
	[Serializable]
    public sealed class StiffenerFlexureReinforcementEnvelope
    {
        /// <summary>
        /// Pu, Muy and Muz all come from the one combination, LoadConbinationIndex, that governed
        /// As. A biaxial check needs all three from the same case.
        /// </summary>
        public StiffenerFlexureReinforcementEnvelope(Int32 stiffenerId, Int32 loadConbinationIndex, DesignStatus designStatus, Single as_, Single ratioOfSteel, Single pu, Single muy, Single muz)
        {
            this.StiffenerId = stiffenerId;
            this.LoadConbinationIndex = loadConbinationIndex;
            this.DesignStatus = designStatus;
            this.As = as_;
            this.RatioOfSteel = ratioOfSteel;
            this.Pu = pu;
            this.Muy = muy;
            this.Muz = muz;
        }

        /// <summary>
        /// Copy constructor. Every member is a value type, so the copy is fully independent of the
        /// source.
        /// </summary>
        public StiffenerFlexureReinforcementEnvelope(StiffenerFlexureReinforcementEnvelope other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }
            this.StiffenerId = other.StiffenerId;
            this.LoadConbinationIndex = other.LoadConbinationIndex;
            this.DesignStatus = other.DesignStatus;
            this.As = other.As;
            this.RatioOfSteel = other.RatioOfSteel;
            this.Pu = other.Pu;
            this.Muy = other.Muy;
            this.Muz = other.Muz;
        }


        /// <summary>
        /// Gets or sets the stiffener identifier.
        /// </summary>
        /// <value>The stiffener identifier.</value>
        public Int32 StiffenerId { get; set; }

        /// <summary>
        /// Gets or sets the 1-based wall load combination index that governed this required flexure reinforcement.
        /// </summary>
        /// <value>The 1-based load combination index that governed this required flexure reinforcement.</value>
        public Int32 LoadConbinationIndex { get; set; }

        ///<summary>
        /// Gets or sets the design status.
        /// </summary>
        /// <value>The design status.</value>
        public DesignStatus DesignStatus { get; set; }

        /// <summary>
        /// Gets or sets the required flexure reinforcement area.
        /// </summary>
        /// <value>The required flexure reinforcement area.</value>
        public Single As { get; set; }

        /// <summary>
        /// Gets or sets the ratio of steel area to total wall area.
        /// </summary>
        /// <value>The ratio of steel area to total wall area.</value>
        public Single RatioOfSteel { get; set; }

        /// <summary>
        /// Gets or sets the Axial load at factored load of combination
        /// corresponding to flexure reinforcement design.
        /// </summary>
        /// <value>The Axial load at factored load of combination
        /// corresponding to flexure reinforcement design.</value>
        public Single Pu { get; set; }

        /// <summary>
        /// Factored moment about y from the governing combination.
        /// </summary>
        public Single Muy { get; set; }

        /// <summary>
        /// Factored moment about z from the same governing combination as Muy.
        /// </summary>
        public Single Muz { get; set; }
    }
}
