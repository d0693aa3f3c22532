using System;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    /// <summary>
    /// Required flexure reinforcement of one plate element, per direction: horizontal (h) and
    /// vertical (v), each with the combination that governed it.
    /// </summary>
    [Serializable]
    public sealed class PlateFlexureReinforcementEnvelope
    {
        /// <summary>
        /// Values in the order the design engine gives them (ResultsReader passes them on as read):
        /// status and 0-based governing combination per direction, the curtain layout, then for
        /// the horizontal and then the vertical direction the steel area per length, the steel
        /// ratio, Pu and Mu.
        /// </summary>
        public PlateFlexureReinforcementEnvelope(Int32 elementId, DesignStatus designStatus_h, DesignStatus designStatus_v,
            Int32 combinationIndex_h, Int32 combinationIndex_v, Byte numCurtains,
            Single areaOfSteel_h, Single ratioOfSteel_h, Single pu_h, Single mu_h,
            Single areaOfSteel_v, Single ratioOfSteel_v, Single pu_v, Single mu_v)
        {
            ElementId = elementId;
            DesignStatus_h = designStatus_h;
            DesignStatus_v = designStatus_v;
            CombinationIndex_h = combinationIndex_h;
            CombinationIndex_v = combinationIndex_v;
            NumCurtains = numCurtains;
            Mu_h = mu_h;
            Pu_h = pu_h;
            Mu_v = mu_v;
            Pu_v = pu_v;
            RatioOfSteel_h = ratioOfSteel_h;
            RatioOfSteel_v = ratioOfSteel_v;
            AreaOfSteel_h = areaOfSteel_h;
            AreaOfSteel_v = areaOfSteel_v;
        }

        /// <summary>
        /// Copy constructor; every member is a value type, so the copy is independent.
        /// </summary>
        public PlateFlexureReinforcementEnvelope(PlateFlexureReinforcementEnvelope other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }
            ElementId = other.ElementId;
            DesignStatus_h = other.DesignStatus_h;
            DesignStatus_v = other.DesignStatus_v;
            CombinationIndex_h = other.CombinationIndex_h;
            CombinationIndex_v = other.CombinationIndex_v;
            NumCurtains = other.NumCurtains;
            Mu_h = other.Mu_h;
            Pu_h = other.Pu_h;
            Mu_v = other.Mu_v;
            Pu_v = other.Pu_v;
            RatioOfSteel_h = other.RatioOfSteel_h;
            RatioOfSteel_v = other.RatioOfSteel_v;
            AreaOfSteel_h = other.AreaOfSteel_h;
            AreaOfSteel_v = other.AreaOfSteel_v;
        }

        /// <summary>1-based plate element id.</summary>
        public Int32 ElementId { get; set; }

        public DesignStatus DesignStatus_h { get; set; }

        public DesignStatus DesignStatus_v { get; set; }

        /// <summary>0-based index of the combination that governed the horizontal reinforcement.</summary>
        public Int32 CombinationIndex_h { get; set; }

        public Int32 CombinationIndex_v { get; set; }

        /// <summary>Number of reinforcement curtains (layout).</summary>
        public Byte NumCurtains { get; set; }

        public Single Mu_h { get; set; }

        public Single Pu_h { get; set; }

        public Single Mu_v { get; set; }

        public Single Pu_v { get; set; }

        public Single RatioOfSteel_h { get; set; }

        public Single RatioOfSteel_v { get; set; }

        /// <summary>Required steel area per unit length, horizontal bars.</summary>
        public Single AreaOfSteel_h { get; set; }

        public Single AreaOfSteel_v { get; set; }
    }
}
