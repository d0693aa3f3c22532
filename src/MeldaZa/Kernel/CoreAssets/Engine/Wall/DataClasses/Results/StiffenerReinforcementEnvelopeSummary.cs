/*
 * Holds one reinforcement summary per stiffener, gathering in one object the flexure and shear
 * design statuses and the quantities whose names match fields of the flexure, shear and torsion
 * envelope classes. Results keeps these in a list whose initial capacity is the model's line
 * element count.
 */
using System;
using System.Security.Cryptography;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    /// <summary>
    /// Represents Stiffener Reinforcement Envelope Summary
    /// </summary>
	[Serializable]
    public sealed class StiffenerReinforcementEnvelopeSummary
    {

        /// <summary>
        /// Arguments are stored as given, with no checks. The six Single values come in the order
        /// As, Al, Avs_y, Avs_z, Ats, MaxSpacing, so swapping two of them still compiles.
        /// </summary>
        public StiffenerReinforcementEnvelopeSummary(Int32 stiffenerId, DesignStatus designStatusFlexure, DesignStatus designStatusShear
            , Single as_, Single al, Single avs_y, Single avs_z, Single ats ,Single maxSpacing)
        {
            this.StiffenerId = stiffenerId;
            this.DesignStatusFlexure = designStatusFlexure;
            this.DesignStatusShear = designStatusShear;
            this.As = as_;
            this.Al = al;
            this.Avs_y = avs_y;
            this.Avs_z = avs_z;
            this.Ats = ats ;
            this.MaxSpacing = maxSpacing;
        }

        /// <summary>
        /// Throws ArgumentNullException when other is null; otherwise copies each of the nine
        /// properties.
        /// </summary>
        public StiffenerReinforcementEnvelopeSummary(StiffenerReinforcementEnvelopeSummary other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }
            this.StiffenerId = other.StiffenerId;
            this.DesignStatusFlexure = other.DesignStatusFlexure;
            this.DesignStatusShear = other.DesignStatusShear;
            this.As = other.As;
            this.Al = other.Al;
            this.Avs_y = other.Avs_y;
            this.Avs_z = other.Avs_z;
            this.Ats = other.Ats;
            this.MaxSpacing = other.MaxSpacing;
        }

        /// <summary>
        /// Gets the stiffener identifier.
        /// </summary>
        /// <value>The stiffener identifier.</value>
        public Int32 StiffenerId { get; set; }

        /// <summary>
        /// Flexure and shear have separate statuses here, while the shear envelope has one
        /// DesignStatus for both directions.
        /// </summary>
        public DesignStatus DesignStatusFlexure{ get; set; }

        public DesignStatus DesignStatusShear { get; set; }

        public Single As { get; set; }

        public Single Al { get; set; }

        public Single Avs_y { get; set; }

        public Single Avs_z { get; set; }
        
        public Single Ats { get; set; }

        public Single MaxSpacing { get; set; }
    }
}
