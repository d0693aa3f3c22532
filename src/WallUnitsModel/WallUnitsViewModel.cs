/*
 * Holds the unit and precision chosen for each of 19 wall quantities and keeps a shared
 * UnitDisplaySettings in step with them. The constructor copies every value from another
 * IWallUnits through the public setters. Each setter writes one derived entry into Metadata before
 * raising PropertyChanged: a unit setter refreshes that quantity's symbol, and a precision setter
 * rebuilds its formatter from the precision and the unit stored at that moment. So a unit must be
 * set before its precision for the formatter to match it. ToWallUnits turns the current state back
 * into a storage entity.
 */
using System;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.Units.UnitSets;
using App.UnitDisplay;
using Conversions;

namespace WallUnitsModel {

    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;

    /// <summary>
    /// Implementing IWallUnits as well as taking it in the constructor lets one instance be built
    /// as a copy of another WallUnitsViewModel.
    /// </summary>
    internal sealed class WallUnitsViewModel : NotifyPropertyChangedObjectBase, IWallUnitsViewModel, IWallUnits {

        //  storage
        private LengthUnit dimensionStructure;
        /// <summary>
        /// Precision fields take any int; the setters store it without a range check and pass it,
        /// with the partner unit, to CreateUnitFormatter.
        /// </summary>
        private int dimensionStructurePrecision;
        private LengthUnit dimensionSection;
        private int dimensionSectionPrecision;
        private AngleUnit dimensionAngle;
        private int dimensionAnglePrecision;
        private DensityAndUnitWeightUnit materialWeightVolume;
        private int materialWeightVolumePrecision;
        /// <summary>
        /// materialYoungModulus, materialStrength, materialStress and forcesForcePerArea share the
        /// ForcePerAreaUnit type but are independent choices, each with its own symbol and
        /// formatter entry in Metadata.
        /// </summary>
        private ForcePerAreaUnit materialYoungModulus;
        private int materialYoungModulusPrecision;
        private ForcePerAreaUnit materialStrength;
        private int materialStrengthPrecision;
        private DimensionlessUnit materialStrain;
        private int materialStrainPrecision;
        private ForcePerAreaUnit materialStress;
        private int materialStressPrecision;
        /// <summary>
        /// springLinearStiffness and forcesForcePerLength share ForcePerLengthUnit yet remain
        /// separate settings with separate Metadata entries.
        /// </summary>
        private ForcePerLengthUnit springLinearStiffness;
        private int springLinearStiffnessPrecision;
        private MomentPerAngleUnit springRotationalStiffness;
        private int springRotationalStiffnessPrecision;
        private ForceUnit forcesForce;
        private int forcesForcePrecision;
        private ForcePerLengthUnit forcesForcePerLength;
        private int forcesForcePerLengthPrecision;
        private ForcePerAreaUnit forcesForcePerArea;
        private int forcesForcePerAreaPrecision;
        private MomentUnit forcesMoment;
        private int forcesMomentPrecision;
        private MomentPerLengthUnit forcesMomentPerLength;
        private int forcesMomentPerLengthPrecision;
        /// <summary>
        /// displacementRotation uses AngleUnit like dimensionAngle, and displacementTranslation
        /// uses LengthUnit like the two dimension fields; none of them is derived from another.
        /// </summary>
        private AngleUnit displacementRotation;
        private int displacementRotationPrecision;
        private LengthUnit displacementTranslation;
        private int displacementTranslationPrecision;
        private AreaUnit reinforcementArea;
        private int reinforcementAreaPrecision;
        private AreaPerLengthUnit reinforcementAreaPerLength;
        private int reinforcementAreaPerLengthPrecision;

        //  metadata
        private readonly UnitDisplaySettings metadata;

        #region Constructor

        /// <summary>
        /// Copies all 38 values from other through the public setters rather than the fields, so
        /// every symbol and formatter in Metadata is filled during construction and PropertyChanged
        /// fires once per value. A null other throws ArgumentNullException before anything is
        /// created.
        /// </summary>
        public WallUnitsViewModel(IWallUnits other) {
            if (other == null) {
                throw new ArgumentNullException(paramName: nameof(other));
            }
            // Metadata has to exist before the first setter runs, since every setter writes into
            // it; moving this line below the copies would make the first setter throw
            // NullReferenceException.
            metadata = new UnitDisplaySettings();
            // Each unit is copied before its precision because the precision setter builds the
            // formatter from the unit already stored. For example, copying DimensionStructure
            // first and then a precision of 3 yields a formatter from that unit and 3. In the
            // reverse order the formatter would be built from the field's default unit and stay
            // that way, since the unit setter only refreshes the symbol.
            this.DimensionStructure = other.DimensionStructure;
            this.DimensionStructurePrecision = other.DimensionStructurePrecision;
            this.DimensionSection = other.DimensionSection;
            this.DimensionSectionPrecision = other.DimensionSectionPrecision;
            this.DimensionAngle = other.DimensionAngle;
            this.DimensionAnglePrecision = other.DimensionAnglePrecision;
            this.MaterialWeightVolume = other.MaterialWeightVolume;
            this.MaterialWeightVolumePrecision = other.MaterialWeightVolumePrecision;
            this.MaterialYoungModulus = other.MaterialYoungModulus;
            this.MaterialYoungModulusPrecision = other.MaterialYoungModulusPrecision;
            this.MaterialStrength = other.MaterialStrength;
            this.MaterialStrengthPrecision = other.MaterialStrengthPrecision;
            this.MaterialStrain = other.MaterialStrain;
            this.MaterialStrainPrecision = other.MaterialStrainPrecision;
            this.MaterialStress = other.MaterialStress;
            this.MaterialStressPrecision = other.MaterialStressPrecision;
            // When other is another WallUnitsViewModel, its getters only return fields, so reading
            // all 38 values has no side effects on the source.
            this.SpringLinearStiffness = other.SpringLinearStiffness;
            this.SpringLinearStiffnessPrecision = other.SpringLinearStiffnessPrecision;
            this.SpringRotationalStiffness = other.SpringRotationalStiffness;
            this.SpringRotationalStiffnessPrecision = other.SpringRotationalStiffnessPrecision;
            this.ForcesForce = other.ForcesForce;
            this.ForcesForcePrecision = other.ForcesForcePrecision;
            this.ForcesForcePerLength = other.ForcesForcePerLength;
            this.ForcesForcePerLengthPrecision = other.ForcesForcePerLengthPrecision;
            this.ForcesForcePerArea = other.ForcesForcePerArea;
            this.ForcesForcePerAreaPrecision = other.ForcesForcePerAreaPrecision;
            this.ForcesMoment = other.ForcesMoment;
            this.ForcesMomentPrecision = other.ForcesMomentPrecision;
            this.ForcesMomentPerLength = other.ForcesMomentPerLength;
            this.ForcesMomentPerLengthPrecision = other.ForcesMomentPerLengthPrecision;
            this.DisplacementRotation = other.DisplacementRotation;
            this.DisplacementRotationPrecision = other.DisplacementRotationPrecision;
            this.DisplacementTranslation = other.DisplacementTranslation;
            this.DisplacementTranslationPrecision = other.DisplacementTranslationPrecision;
            this.ReinforcementArea = other.ReinforcementArea;
            this.ReinforcementAreaPrecision = other.ReinforcementAreaPrecision;
            this.ReinforcementAreaPerLength = other.ReinforcementAreaPerLength;
            // Once this last precision is copied, each of the 19 quantities has both a symbol and
            // a formatter in Metadata.
            this.ReinforcementAreaPerLengthPrecision = other.ReinforcementAreaPerLengthPrecision;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The same UnitDisplaySettings object is kept for the life of the instance and updated in
        /// place by the setters, so a holder of it sees changes without rereading the property. No
        /// PropertyChanged is raised for Metadata itself, only for the unit or precision that
        /// changed.
        /// </summary>
        public UnitDisplaySettings Metadata => this.metadata;

        public LengthUnit DimensionStructure {
            get { return dimensionStructure; }
            // There is no equality check, so assigning the current value again still recomputes
            // the symbol and raises PropertyChanged.
            set {
                dimensionStructure = value;
                // Only the symbol follows the new unit here; DimensionStructureFormatter keeps the
                // unit it was built with until DimensionStructurePrecision is assigned again.
                this.Metadata.DimensionStructureSymbol = UnitSymbolProvider.GetUnitSymbol(dimensionStructure);
                RaisePropertyChanged(nameof(DimensionStructure));
            }
        }

        public int DimensionStructurePrecision {
            get { return dimensionStructurePrecision; }
            set {
                dimensionStructurePrecision = value;
                // The formatter is rebuilt from the precision and the unit stored at this moment.
                // Example: unit A then precision 2 gives a formatter for A with 2. Changing the
                // unit to B then updates only the symbol, and assigning 2 again rebuilds the
                // formatter for B, which works because this setter has no equality guard.
                this.Metadata.DimensionStructureFormatter = WallUnitHelpers.CreateUnitFormatter(DimensionStructure, dimensionStructurePrecision, false);
                // Notification comes after Metadata is updated, so handlers that read the
                // formatter in response already see the new one.
                RaisePropertyChanged(nameof(DimensionStructurePrecision));
            }
        }
        public LengthUnit DimensionSection {
            get { return dimensionSection; }
            set {
                dimensionSection = value;
                // Same rule as DimensionStructure: the symbol is refreshed here, while the
                // formatter changes only through DimensionSectionPrecision.
                this.Metadata.DimensionSectionSymbol = UnitSymbolProvider.GetUnitSymbol(dimensionSection);
                RaisePropertyChanged(nameof(DimensionSection));
            }
        }

        public int DimensionSectionPrecision {
            get { return dimensionSectionPrecision; }
            set {
                dimensionSectionPrecision = value;
                this.Metadata.DimensionSectionFormatter = WallUnitHelpers.CreateUnitFormatter(DimensionSection, dimensionSectionPrecision, false);
                RaisePropertyChanged(nameof(DimensionSectionPrecision));
            }
        }

        public AngleUnit DimensionAngle {
            get { return dimensionAngle; }
            set {
                dimensionAngle = value;
                this.Metadata.DimensionAngleSymbol = UnitSymbolProvider.GetUnitSymbol(dimensionAngle);
                RaisePropertyChanged(nameof(DimensionAngle));
            }
        }

        public int DimensionAnglePrecision {
            get { return dimensionAnglePrecision; }
            set {
                dimensionAnglePrecision = value;
                // Angle formatting goes through the same CreateUnitFormatter call as lengths, with
                // an AngleUnit in place of a LengthUnit.
                this.Metadata.DimensionAngleFormatter = WallUnitHelpers.CreateUnitFormatter(DimensionAngle, dimensionAnglePrecision, false);
                RaisePropertyChanged(nameof(DimensionAnglePrecision));
            }
        }

        public DensityAndUnitWeightUnit MaterialWeightVolume {
            get { return materialWeightVolume; }
            set {
                materialWeightVolume = value;
                this.Metadata.MaterialWeightVolumeSymbol = UnitSymbolProvider.GetUnitSymbol(materialWeightVolume);
                RaisePropertyChanged(nameof(MaterialWeightVolume));
            }
        }

        public int MaterialWeightVolumePrecision {
            get { return materialWeightVolumePrecision; }
            set {
                materialWeightVolumePrecision = value;
                // Reads the MaterialWeightVolume property rather than the field; both give the
                // same value because the getter returns the field unchanged.
                this.Metadata.MaterialWeightVolumeFormatter = WallUnitHelpers.CreateUnitFormatter(MaterialWeightVolume, materialWeightVolumePrecision, false);
                RaisePropertyChanged(nameof(MaterialWeightVolumePrecision));
            }
        }

        public ForcePerAreaUnit MaterialYoungModulus {
            get { return materialYoungModulus; }
            set {
                materialYoungModulus = value;
                this.Metadata.MaterialYoungModulusSymbol = UnitSymbolProvider.GetUnitSymbol(materialYoungModulus);
                RaisePropertyChanged(nameof(MaterialYoungModulus));
            }
        }
        public int MaterialYoungModulusPrecision {
            get { return materialYoungModulusPrecision; }
            set {
                materialYoungModulusPrecision = value;
                // Reformatting one ForcePerAreaUnit quantity never touches the other three that
                // share the type, because each setter names its own Metadata entry.
                this.Metadata.MaterialYoungModulusFormatter = WallUnitHelpers.CreateUnitFormatter(MaterialYoungModulus, materialYoungModulusPrecision, false);
                RaisePropertyChanged(nameof(MaterialYoungModulusPrecision));
            }
        }

        public ForcePerAreaUnit MaterialStrength {
            get { return materialStrength; }
            set {
                materialStrength = value;
                this.Metadata.MaterialStrengthSymbol = UnitSymbolProvider.GetUnitSymbol(materialStrength);
                RaisePropertyChanged(nameof(MaterialStrength));
            }
        }

        public int MaterialStrengthPrecision {
            get { return materialStrengthPrecision; }
            set {
                materialStrengthPrecision = value;
                this.Metadata.MaterialStrengthFormatter = WallUnitHelpers.CreateUnitFormatter(MaterialStrength, materialStrengthPrecision, false);
                RaisePropertyChanged(nameof(MaterialStrengthPrecision));
            }
        }

        public DimensionlessUnit MaterialStrain {
            get { return materialStrain; }
            set {
                materialStrain = value;
                // MaterialStrain is dimensionless but still goes through GetUnitSymbol like every
                // other quantity.
                this.Metadata.MaterialStrainSymbol = UnitSymbolProvider.GetUnitSymbol(materialStrain);
                RaisePropertyChanged(nameof(MaterialStrain));
            }
        }

        public int MaterialStrainPrecision {
            get { return materialStrainPrecision; }
            set {
                materialStrainPrecision = value;
                this.Metadata.MaterialStrainFormatter = WallUnitHelpers.CreateUnitFormatter(MaterialStrain, materialStrainPrecision, false);
                RaisePropertyChanged(nameof(MaterialStrainPrecision));
            }
        }

        public ForcePerAreaUnit MaterialStress {
            get { return materialStress; }
            set {
                materialStress = value;
                this.Metadata.MaterialStressSymbol = UnitSymbolProvider.GetUnitSymbol(materialStress);
                RaisePropertyChanged(nameof(MaterialStress));
            }
        }

        public int MaterialStressPrecision {
            get { return materialStressPrecision; }
            set {
                materialStressPrecision = value;
                this.Metadata.MaterialStressFormatter = WallUnitHelpers.CreateUnitFormatter(MaterialStress, materialStressPrecision, false);
                RaisePropertyChanged(nameof(MaterialStressPrecision));
            }
        }

        public ForcePerLengthUnit SpringLinearStiffness {
            get { return springLinearStiffness; }
            set {
                springLinearStiffness = value;
                this.Metadata.SpringLinearStiffnessSymbol = UnitSymbolProvider.GetUnitSymbol(springLinearStiffness);
                RaisePropertyChanged(nameof(SpringLinearStiffness));
            }
        }

        public int SpringLinearStiffnessPrecision {
            get { return springLinearStiffnessPrecision; }
            set {
                springLinearStiffnessPrecision = value;
                // SpringLinearStiffness and ForcesForcePerLength share a unit type, yet changing
                // one leaves the other's formatter as it was.
                this.Metadata.SpringLinearStiffnessFormatter = WallUnitHelpers.CreateUnitFormatter(SpringLinearStiffness, springLinearStiffnessPrecision, false);
                RaisePropertyChanged(nameof(SpringLinearStiffnessPrecision));
            }
        }

        public MomentPerAngleUnit SpringRotationalStiffness {
            get { return springRotationalStiffness; }
            set {
                springRotationalStiffness = value;
                // Rotational stiffness is expressed per angle, so its unit type differs from the
                // linear spring's.
                this.Metadata.SpringRotationalStiffnessSymbol = UnitSymbolProvider.GetUnitSymbol(springRotationalStiffness);
                RaisePropertyChanged(nameof(SpringRotationalStiffness));
            }
        }

        public int SpringRotationalStiffnessPrecision {
            get { return springRotationalStiffnessPrecision; }
            set {
                springRotationalStiffnessPrecision = value;
                this.Metadata.SpringRotationalStiffnessFormatter = WallUnitHelpers.CreateUnitFormatter(SpringRotationalStiffness, springRotationalStiffnessPrecision, false);
                RaisePropertyChanged(nameof(SpringRotationalStiffnessPrecision));
            }
        }

        public ForceUnit ForcesForce {
            get { return forcesForce; }
            set {
                forcesForce = value;
                this.Metadata.ForcesForceSymbol = UnitSymbolProvider.GetUnitSymbol(forcesForce);
                RaisePropertyChanged(nameof(ForcesForce));
            }
        }

        public int ForcesForcePrecision {
            get { return forcesForcePrecision; }
            set {
                forcesForcePrecision = value;
                // The unit argument is read from the property, so ForcesForce must be assigned
                // first for this formatter to reflect it.
                this.Metadata.ForcesForceFormatter = WallUnitHelpers.CreateUnitFormatter(ForcesForce, forcesForcePrecision, false);
                RaisePropertyChanged(nameof(ForcesForcePrecision));
            }
        }

        public ForcePerLengthUnit ForcesForcePerLength {
            get { return forcesForcePerLength; }
            set {
                forcesForcePerLength = value;
                this.Metadata.ForcesForcePerLengthSymbol = UnitSymbolProvider.GetUnitSymbol(forcesForcePerLength);
                RaisePropertyChanged(nameof(ForcesForcePerLength));
            }
        }

        public int ForcesForcePerLengthPrecision {
            get { return forcesForcePerLengthPrecision; }
            set {
                forcesForcePerLengthPrecision = value;
                this.Metadata.ForcesForcePerLengthFormatter = WallUnitHelpers.CreateUnitFormatter(ForcesForcePerLength, forcesForcePerLengthPrecision, false);
                RaisePropertyChanged(nameof(ForcesForcePerLengthPrecision));
            }
        }

        public ForcePerAreaUnit ForcesForcePerArea {
            get { return forcesForcePerArea; }
            set {
                forcesForcePerArea = value;
                this.Metadata.ForcesForcePerAreaSymbol = UnitSymbolProvider.GetUnitSymbol(forcesForcePerArea);
                RaisePropertyChanged(nameof(ForcesForcePerArea));
            }
        }

        public int ForcesForcePerAreaPrecision {
            get { return forcesForcePerAreaPrecision; }
            set {
                forcesForcePerAreaPrecision = value;
                this.Metadata.ForcesForcePerAreaFormatter = WallUnitHelpers.CreateUnitFormatter(ForcesForcePerArea, forcesForcePerAreaPrecision, false);
                RaisePropertyChanged(nameof(ForcesForcePerAreaPrecision));
            }
        }

        /// <summary>
        /// ForcesMoment and ForcesMomentPerLength have distinct unit types, MomentUnit and
        /// MomentPerLengthUnit, and separate Metadata entries.
        /// </summary>
        public MomentUnit ForcesMoment {
            get { return forcesMoment; }
            set {
                forcesMoment = value;
                this.Metadata.ForcesMomentSymbol = UnitSymbolProvider.GetUnitSymbol(forcesMoment);
                RaisePropertyChanged(nameof(ForcesMoment));
            }
        }

        public int ForcesMomentPrecision {
            get { return forcesMomentPrecision; }
            set {
                forcesMomentPrecision = value;
                this.Metadata.ForcesMomentFormatter = WallUnitHelpers.CreateUnitFormatter(ForcesMoment, forcesMomentPrecision, false);
                RaisePropertyChanged(nameof(ForcesMomentPrecision));
            }
        }

        public MomentPerLengthUnit ForcesMomentPerLength {
            get { return forcesMomentPerLength; }
            set {
                forcesMomentPerLength = value;
                this.Metadata.ForcesMomentPerLengthSymbol = UnitSymbolProvider.GetUnitSymbol(forcesMomentPerLength);
                RaisePropertyChanged(nameof(ForcesMomentPerLength));
            }
        }

        public int ForcesMomentPerLengthPrecision {
            get { return forcesMomentPerLengthPrecision; }
            set {
                forcesMomentPerLengthPrecision = value;
                this.Metadata.ForcesMomentPerLengthFormatter = WallUnitHelpers.CreateUnitFormatter(ForcesMomentPerLength, forcesMomentPerLengthPrecision, false);
                RaisePropertyChanged(nameof(ForcesMomentPerLengthPrecision));
            }
        }

        public AngleUnit DisplacementRotation {
            get { return displacementRotation; }
            set {
                displacementRotation = value;
                this.Metadata.DisplacementRotationSymbol = UnitSymbolProvider.GetUnitSymbol(displacementRotation);
                RaisePropertyChanged(nameof(DisplacementRotation));
            }
        }

        public int DisplacementRotationPrecision {
            get { return displacementRotationPrecision; }
            set {
                displacementRotationPrecision = value;
                // DisplacementRotation and DimensionAngle may hold different AngleUnit values;
                // each formatter reads only its own unit.
                this.Metadata.DisplacementRotationFormatter = WallUnitHelpers.CreateUnitFormatter(DisplacementRotation, displacementRotationPrecision, false);
                RaisePropertyChanged(nameof(DisplacementRotationPrecision));
            }
        }

        public LengthUnit DisplacementTranslation {
            get { return displacementTranslation; }
            set {
                displacementTranslation = value;
                this.Metadata.DisplacementTranslationSymbol = UnitSymbolProvider.GetUnitSymbol(displacementTranslation);
                RaisePropertyChanged(nameof(DisplacementTranslation));
            }
        }

        public int DisplacementTranslationPrecision {
            get { return displacementTranslationPrecision; }
            set {
                displacementTranslationPrecision = value;
                // DisplacementTranslation is formatted independently of the two dimension lengths,
                // even though all three are LengthUnit values.
                this.Metadata.DisplacementTranslationFormatter = WallUnitHelpers.CreateUnitFormatter(DisplacementTranslation, displacementTranslationPrecision, false);
                RaisePropertyChanged(nameof(DisplacementTranslationPrecision));
            }
        }

        public AreaUnit ReinforcementArea {
            get { return reinforcementArea; }
            set {
                reinforcementArea = value;
                // ReinforcementArea and ReinforcementAreaPerLength use different unit types, so
                // their symbols are looked up separately.
                this.Metadata.ReinforcementAreaSymbol = UnitSymbolProvider.GetUnitSymbol(reinforcementArea);
                RaisePropertyChanged(nameof(ReinforcementArea));
            }
        }

        public int ReinforcementAreaPrecision {
            get { return reinforcementAreaPrecision; }
            set {
                reinforcementAreaPrecision = value;
                this.Metadata.ReinforcementAreaFormatter = WallUnitHelpers.CreateUnitFormatter(ReinforcementArea, reinforcementAreaPrecision, false);
                RaisePropertyChanged(nameof(ReinforcementAreaPrecision));
            }
        }

        public AreaPerLengthUnit ReinforcementAreaPerLength {
            get { return reinforcementAreaPerLength; }
            set {
                reinforcementAreaPerLength = value;
                this.Metadata.ReinforcementAreaPerLengthSymbol = UnitSymbolProvider.GetUnitSymbol(reinforcementAreaPerLength);
                RaisePropertyChanged(nameof(ReinforcementAreaPerLength));
            }
        }

        public int ReinforcementAreaPerLengthPrecision {
            get { return reinforcementAreaPerLengthPrecision; }
            set {
                reinforcementAreaPerLengthPrecision = value;
                // Same rebuild-on-assign rule as the other precision setters:
                // ReinforcementAreaPerLength must already hold the wanted unit.
                this.Metadata.ReinforcementAreaPerLengthFormatter = WallUnitHelpers.CreateUnitFormatter(ReinforcementAreaPerLength, reinforcementAreaPerLengthPrecision, false);
                RaisePropertyChanged(nameof(ReinforcementAreaPerLengthPrecision));
            }
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Passes this instance itself to the WallUnits constructor, so the entity is created from
        /// whatever values the properties hold at the moment of the call.
        /// </summary>
        public WallUnits ToWallUnits() {
            return new WallUnits(this);
        }

        #endregion

    }

}
