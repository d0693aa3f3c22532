/*
 * Groups the inputs of a plate design into one mutable object: fourteen settings sections, each
 * held in a private field and exposed through a read-write property. The class does no validation,
 * defaulting or cross-checking between sections, so whatever a caller assigns is returned
 * unchanged by the matching getter. Consistency between sections, such as plate and stiffener
 * settings, is left to the code that fills and reads this object.
 */
namespace PlateDesign {
    public sealed class DesignSettings {
        /// <summary>
        /// Each field backs exactly one property below, and nothing else in the class reads or
        /// writes it.
        /// </summary>
        private PlateDesignLimits plateDesignCriteria;
        private ConcreteMaterialSet concrete;
        private ReinforcementLimits reinforcement;
        private PlateCrackingCoefficientSet plateCrackingCoefficient;
        private StiffenerCrackingCoefficientSet stiffenerCrackingCoefficient;
        private SpringLimits spring;
        private LoadSet loads;
        private PlateLimits plates;
        private GridDefinition grid;
        private GridOptions gridSettings;
        private StiffenerDesignLimits stiffenerDesignCriteria;
        private StiffenerLimits stiffeners;
        private LoadCombinationLimits loadCombinationsBoundaries;
        private SolverSettings solverOptions;

        /// <summary>
        /// The setter stores the given value as is, null included, and no section has to be set
        /// before another.
        /// </summary>
        public PlateDesignLimits PlateDesignCriteria {
            get { return plateDesignCriteria; } set { plateDesignCriteria = value; }
        }

        public ConcreteMaterialSet Concrete {
            get { return concrete; } set { concrete = value; }
        }

        public ReinforcementLimits Reinforcement {
            get { return reinforcement; } set { reinforcement = value; }
        }

        public PlateCrackingCoefficientSet PlateCrackingCoefficient {
            get { return plateCrackingCoefficient; } set { plateCrackingCoefficient = value; }
        }

        public StiffenerCrackingCoefficientSet StiffenerCrackingCoefficient {
            get { return stiffenerCrackingCoefficient; } set { stiffenerCrackingCoefficient = value; }
        }

        public SpringLimits Spring {
            get { return spring; } set { spring = value; }
        }

        public LoadSet Loads {
            get { return loads; } set { loads = value; }
        }

        public PlateLimits Plates {
            get { return plates; } set { plates = value; }
        }

        /// <summary>
        /// Grid and GridSettings are two independent properties, so setting one leaves the other
        /// untouched.
        /// </summary>
        public GridDefinition Grid {
            get { return grid; } set { grid = value; }
        }

        public GridOptions GridSettings {
            get { return gridSettings; } set { gridSettings = value; }
        }

        public StiffenerDesignLimits StiffenerDesignCriteria {
            get { return stiffenerDesignCriteria; } set { stiffenerDesignCriteria = value; }
        }

        public StiffenerLimits Stiffeners {
            get { return stiffeners; } set { stiffeners = value; }
        }

        public LoadCombinationLimits LoadCombinationsBoundaries {
            get { return loadCombinationsBoundaries; } set { loadCombinationsBoundaries = value; }
        }

        /// <summary>
        /// This is the last of the sections, and like the others it has no side effects when
        /// assigned.
        /// </summary>
        public SolverSettings SolverOptions {
            get { return solverOptions; } set { solverOptions = value; }
        }
    }
}
