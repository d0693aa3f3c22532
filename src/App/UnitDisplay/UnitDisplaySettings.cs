using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Units.UnitSets;
using System;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using Conversions;
using Units = MeldaZa.CoreAssets.Units;

namespace App.UnitDisplay
{
    /// <summary>
    /// Implements a cache of unit value formatters and unit symbols for wall properties.
    /// </summary>
    public sealed class UnitDisplaySettings : NotifyPropertyChangedObjectBase
    {
        // WallUnits
        #region Fields - Units
        private Units.Formatters.IUnitValueFormatter _dimensionStructureFormatter;
        /// <summary>
        /// Each wall unit has a symbol and formatter pair. After the parameterless constructor,
        /// every field in this region stays null until it is set through its property. Anything
        /// reading these properties must allow for null.
        /// </summary>
        private IUnitSymbol _dimensionStructureSymbol;
        private Units.Formatters.IUnitValueFormatter _dimensionSectionFormatter;
        private IUnitSymbol _dimensionSectionSymbol;
        private Units.Formatters.IUnitValueFormatter _dimensionAngleFormatter;
        private IUnitSymbol _dimensionAngleSymbol;
        private Units.Formatters.IUnitValueFormatter _materialWeightVolumeFormatter;
        private IUnitSymbol _materialWeightVolumeSymbol;
        private Units.Formatters.IUnitValueFormatter _materialYoungModulusFormatter;
        private IUnitSymbol _materialYoungModulusSymbol;
        private Units.Formatters.IUnitValueFormatter _materialStrengthFormatter;
        private IUnitSymbol _materialStrengthSymbol;
        private Units.Formatters.IUnitValueFormatter _materialStrainFormatter;
        private IUnitSymbol _materialStrainSymbol;
        private Units.Formatters.IUnitValueFormatter _materialStressFormatter;
        private IUnitSymbol _materialStressSymbol;
        private Units.Formatters.IUnitValueFormatter _springLinearStiffnessFormatter;
        private IUnitSymbol _springLinearStiffnessSymbol;
        private Units.Formatters.IUnitValueFormatter _springRotationalStiffnessFormatter;
        private IUnitSymbol _springRotationalStiffnessSymbol;
        private Units.Formatters.IUnitValueFormatter _forcesForceFormatter;
        private IUnitSymbol _forcesForceSymbol;
        private Units.Formatters.IUnitValueFormatter _forcesForcePerLengthFormatter;
        private IUnitSymbol _forcesForcePerLengthSymbol;
        private Units.Formatters.IUnitValueFormatter _forcesForcePerAreaFormatter;
        private IUnitSymbol _forcesForcePerAreaSymbol;
        private Units.Formatters.IUnitValueFormatter _forcesMomentFormatter;
        private IUnitSymbol _forcesMomentSymbol;
        private Units.Formatters.IUnitValueFormatter _forcesMomentPerLengthFormatter;
        private IUnitSymbol _forcesMomentPerLengthSymbol;
        private Units.Formatters.IUnitValueFormatter _displacementRotationFormatter;
        private IUnitSymbol _displacementRotationSymbol;
        private Units.Formatters.IUnitValueFormatter _displacementTranslationFormatter;
        private IUnitSymbol _displacementTranslationSymbol;
        private Units.Formatters.IUnitValueFormatter _reinforcementAreaFormatter;
        private IUnitSymbol _reinforcementAreaSymbol;
        private Units.Formatters.IUnitValueFormatter _reinforcementAreaPerLengthFormatter;
        private IUnitSymbol _reinforcementAreaPerLengthSymbol;
        #endregion

        // Additional
        #region Fields - Additional
        private readonly IUnitSymbol _percentSymbol = UnitSymbolProvider.GetUnitSymbol(Units.DimensionlessUnit.Percent);
        /// <summary>
        /// These fields are filled by initializers, which run before either constructor body. So
        /// they are populated even after the parameterless constructor. They are readonly and
        /// exposed through getter-only properties, so they never change for the life of the
        /// instance and never follow the precisions in IWallUnits. Their digit counts are fixed
        /// here.
        /// </summary>
        private readonly Units.Formatters.IUnitValueFormatter _percentFormatter = WallUnitHelpers.CreateUnitFormatter(Units.DimensionlessUnit.Percent, 2, false);
        /// <summary>
        /// Per mille uses the same fixed 2 decimal places as percent. Neither precision can be
        /// changed from IWallUnits, so any change to them must be made here.
        /// </summary>
        private readonly IUnitSymbol _perMilleSymbol = UnitSymbolProvider.GetUnitSymbol(Units.DimensionlessUnit.PerMille);
        private readonly Units.Formatters.IUnitValueFormatter _perMilleFormatter = WallUnitHelpers.CreateUnitFormatter(Units.DimensionlessUnit.PerMille, 2, false);
        /// <summary>
        /// Poisson ratio uses the same ConstantValue unit as the cracking coefficients, but with 2
        /// decimal places and false. The ratio and the coefficients therefore share a unit but not
        /// a precision.
        /// </summary>
        private readonly Units.Formatters.IUnitValueFormatter _poissonRatioFormatter = WallUnitHelpers.CreateUnitFormatter(Units.DimensionlessUnit.ConstantValue, 2, false);
        private readonly IUnitSymbol _poissonRatioSymbol = UnitSymbolProvider.GetUnitSymbol(Units.DimensionlessUnit.ConstantValue);
        /// <summary>
        /// The plate and stiffener cracking coefficients are the only formatters in this class
        /// built with 5 decimal places and true as the third argument. Every other formatter here
        /// passes false. Keep these two in step with each other if either one's arguments change.
        /// </summary>
        private readonly Units.Formatters.IUnitValueFormatter _plateCrackingCoefficientFormatter = WallUnitHelpers.CreateUnitFormatter(Units.DimensionlessUnit.ConstantValue, 5, true);
        /// <summary>
        /// This uses the same arguments as the plate cracking formatter. Neither cracking
        /// coefficient has a symbol field. The only ConstantValue symbol exposed is
        /// PoissonRatioSymbol.
        /// </summary>
        private readonly Units.Formatters.IUnitValueFormatter _stiffenerCrackingCoefficientFormatter = WallUnitHelpers.CreateUnitFormatter(Units.DimensionlessUnit.ConstantValue, 5, true);
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitDisplaySettings" /> class.
        /// </summary>
        public UnitDisplaySettings() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitDisplaySettings" /> class.
        /// </summary>
        /// <param name="units">The units with which to populate from.</param>
        /// <exception cref="ArgumentNullException">units</exception>
        public UnitDisplaySettings(IWallUnits units)
            : base()
        {
            // This check runs before any property is assigned. A null argument throws before any
            // pair is built, so construction never ends with only some pairs set.
            if (units == null) { throw new ArgumentNullException(nameof(units)); }

            // Every pair is built from one member of units. The symbol comes from the unit, and
            // the formatter comes from the same unit plus its matching Precision member. Taking
            // the unit and the precision from different members would pair one unit's symbol with
            // another unit's digits. These assignments go through the public setters, so
            // SetProperty runs here as well. No handler can be attached before the constructor
            // returns.
            DimensionStructureSymbol = UnitSymbolProvider.GetUnitSymbol(units.DimensionStructure);
            // The precision comes straight from the units object and is passed on unchanged. No
            // range check or clamping happens in this class.
            DimensionStructureFormatter = WallUnitHelpers.CreateUnitFormatter(units.DimensionStructure, units.DimensionStructurePrecision, false);
            DimensionSectionSymbol = UnitSymbolProvider.GetUnitSymbol(units.DimensionSection);
            DimensionSectionFormatter = WallUnitHelpers.CreateUnitFormatter(units.DimensionSection, units.DimensionSectionPrecision, false);
            DimensionAngleSymbol = UnitSymbolProvider.GetUnitSymbol(units.DimensionAngle);
            DimensionAngleFormatter = WallUnitHelpers.CreateUnitFormatter(units.DimensionAngle, units.DimensionAnglePrecision, false);

            // Material, spring, force, displacement and reinforcement units follow the same
            // symbol-then-formatter pattern. Order within a pair does not matter, because neither
            // value is read while the other is built.
            MaterialWeightVolumeSymbol = UnitSymbolProvider.GetUnitSymbol(units.MaterialWeightVolume);
            MaterialWeightVolumeFormatter = WallUnitHelpers.CreateUnitFormatter(units.MaterialWeightVolume, units.MaterialWeightVolumePrecision, false);
            MaterialYoungModulusSymbol = UnitSymbolProvider.GetUnitSymbol(units.MaterialYoungModulus);
            MaterialYoungModulusFormatter = WallUnitHelpers.CreateUnitFormatter(units.MaterialYoungModulus, units.MaterialYoungModulusPrecision, false);
            MaterialStrengthSymbol = UnitSymbolProvider.GetUnitSymbol(units.MaterialStrength);
            MaterialStrengthFormatter = WallUnitHelpers.CreateUnitFormatter(units.MaterialStrength, units.MaterialStrengthPrecision, false);
            MaterialStrainSymbol = UnitSymbolProvider.GetUnitSymbol(units.MaterialStrain);
            MaterialStrainFormatter = WallUnitHelpers.CreateUnitFormatter(units.MaterialStrain, units.MaterialStrainPrecision, false);
            MaterialStressSymbol = UnitSymbolProvider.GetUnitSymbol(units.MaterialStress);
            MaterialStressFormatter = WallUnitHelpers.CreateUnitFormatter(units.MaterialStress, units.MaterialStressPrecision, false);
            SpringLinearStiffnessSymbol = UnitSymbolProvider.GetUnitSymbol(units.SpringLinearStiffness);
            SpringLinearStiffnessFormatter = WallUnitHelpers.CreateUnitFormatter(units.SpringLinearStiffness, units.SpringLinearStiffnessPrecision, false);
            SpringRotationalStiffnessSymbol = UnitSymbolProvider.GetUnitSymbol(units.SpringRotationalStiffness);
            SpringRotationalStiffnessFormatter = WallUnitHelpers.CreateUnitFormatter(units.SpringRotationalStiffness, units.SpringRotationalStiffnessPrecision, false);

            ForcesForceSymbol = UnitSymbolProvider.GetUnitSymbol(units.ForcesForce);
            ForcesForceFormatter = WallUnitHelpers.CreateUnitFormatter(units.ForcesForce, units.ForcesForcePrecision, false);
            ForcesForcePerLengthSymbol = UnitSymbolProvider.GetUnitSymbol(units.ForcesForcePerLength);
            ForcesForcePerLengthFormatter = WallUnitHelpers.CreateUnitFormatter(units.ForcesForcePerLength, units.ForcesForcePerLengthPrecision, false);
            ForcesForcePerAreaSymbol = UnitSymbolProvider.GetUnitSymbol(units.ForcesForcePerArea);
            ForcesForcePerAreaFormatter = WallUnitHelpers.CreateUnitFormatter(units.ForcesForcePerArea, units.ForcesForcePerAreaPrecision, false);
            ForcesMomentSymbol = UnitSymbolProvider.GetUnitSymbol(units.ForcesMoment);
            ForcesMomentFormatter = WallUnitHelpers.CreateUnitFormatter(units.ForcesMoment, units.ForcesMomentPrecision, false);
            ForcesMomentPerLengthSymbol = UnitSymbolProvider.GetUnitSymbol(units.ForcesMomentPerLength);
            ForcesMomentPerLengthFormatter = WallUnitHelpers.CreateUnitFormatter(units.ForcesMomentPerLength, units.ForcesMomentPerLengthPrecision, false);

            DisplacementRotationSymbol = UnitSymbolProvider.GetUnitSymbol(units.DisplacementRotation);
            DisplacementRotationFormatter = WallUnitHelpers.CreateUnitFormatter(units.DisplacementRotation, units.DisplacementRotationPrecision, false);
            DisplacementTranslationSymbol = UnitSymbolProvider.GetUnitSymbol(units.DisplacementTranslation);
            DisplacementTranslationFormatter = WallUnitHelpers.CreateUnitFormatter(units.DisplacementTranslation, units.DisplacementTranslationPrecision, false);

            ReinforcementAreaSymbol = UnitSymbolProvider.GetUnitSymbol(units.ReinforcementArea);
            ReinforcementAreaFormatter = WallUnitHelpers.CreateUnitFormatter(units.ReinforcementArea, units.ReinforcementAreaPrecision, false);
            ReinforcementAreaPerLengthSymbol = UnitSymbolProvider.GetUnitSymbol(units.ReinforcementAreaPerLength);
            ReinforcementAreaPerLengthFormatter = WallUnitHelpers.CreateUnitFormatter(units.ReinforcementAreaPerLength, units.ReinforcementAreaPerLengthPrecision, false);
        }

        // WallUnits
        #region Properties - Wall Units
        /// <summary>
        /// The applied unit symbol for <see cref="Units.StructureUnitType.Dimension" />.
        /// </summary>
        public IUnitSymbol DimensionStructureSymbol
        {
            get => _dimensionStructureSymbol;
            // Each setter stands alone. Assigning a new symbol does not rebuild the matching
            // formatter, and the reverse is also true. Code that switches a unit must assign both
            // properties of the pair, or the displayed digits and symbol can disagree. No setter
            // checks for null, so null can be stored.
            set => this.SetProperty(ref _dimensionStructureSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for <see cref="Units.StructureUnitType.Dimension" />.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter DimensionStructureFormatter
        {
            get => _dimensionStructureFormatter;
            set => this.SetProperty(ref _dimensionStructureFormatter, value);
        }

        /// <summary>
        /// The applied unit symbol for <see cref="Units.SectionUnitType.Dimension" />.
        /// </summary>
        public IUnitSymbol DimensionSectionSymbol
        {
            get => _dimensionSectionSymbol;
            set => this.SetProperty(ref _dimensionSectionSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for <see cref="Units.SectionUnitType.Dimension" />.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter DimensionSectionFormatter
        {
            get => _dimensionSectionFormatter;
            set => this.SetProperty(ref _dimensionSectionFormatter, value);
        }

        /// <summary>
        /// The applied unit symbol for <see cref="Units.AngleUnitType.Dimension" />.
        /// </summary>
        public IUnitSymbol DimensionAngleSymbol
        {
            get => _dimensionAngleSymbol;
            set => this.SetProperty(ref _dimensionAngleSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for <see cref="Units.AngleUnitType.Dimension" />.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter DimensionAngleFormatter
        {
            get => _dimensionAngleFormatter;
            set => this.SetProperty(ref _dimensionAngleFormatter, value);
        }

        /// <summary>
        /// The applied unit symbol for <see cref="Units.MaterialUnitType.WeightVolume" />.
        /// </summary>
        public IUnitSymbol MaterialWeightVolumeSymbol
        {
            get => _materialWeightVolumeSymbol;
            set => this.SetProperty(ref _materialWeightVolumeSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for <see cref="Units.MaterialUnitType.WeightVolume" />.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter MaterialWeightVolumeFormatter
        {
            get => _materialWeightVolumeFormatter;
            set => this.SetProperty(ref _materialWeightVolumeFormatter, value);
        }

        /// <summary>
        /// The applied unit symbol for <see cref="Units.MaterialUnitType.YoungModulus" />.
        /// </summary>
        public IUnitSymbol MaterialYoungModulusSymbol
        {
            get => _materialYoungModulusSymbol;
            set => this.SetProperty(ref _materialYoungModulusSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for <see cref="Units.MaterialUnitType.YoungModulus" />.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter MaterialYoungModulusFormatter
        {
            get => _materialYoungModulusFormatter;
            set => this.SetProperty(ref _materialYoungModulusFormatter, value);
        }

        /// <summary>
        /// The applied unit symbol for <see cref="Units.MaterialUnitType.Strength" />.
        /// </summary>
        public IUnitSymbol MaterialStrengthSymbol
        {
            get => _materialStrengthSymbol;
            set => this.SetProperty(ref _materialStrengthSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for <see cref="Units.MaterialUnitType.Strength" />.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter MaterialStrengthFormatter
        {
            get => _materialStrengthFormatter;
            set => this.SetProperty(ref _materialStrengthFormatter, value);
        }

        /// <summary>
        /// The applied unit symbol for <see cref="Units.MaterialUnitType.Strain" />.
        /// </summary>
        public IUnitSymbol MaterialStrainSymbol
        {
            get => _materialStrainSymbol;
            set => this.SetProperty(ref _materialStrainSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for <see cref="Units.MaterialUnitType.Strain" />.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter MaterialStrainFormatter
        {
            get => _materialStrainFormatter;
            set => this.SetProperty(ref _materialStrainFormatter, value);
        }
        /// <summary>
        /// The applied unit symbol for <see cref="Units.MaterialUnitType.Stress" />.
        /// </summary>
        public IUnitSymbol MaterialStressSymbol
        {
            get => _materialStressSymbol;
            set => this.SetProperty(ref _materialStressSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for <see cref="Units.MaterialUnitType.Stress" />.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter MaterialStressFormatter
        {
            get => _materialStressFormatter;
            set => this.SetProperty(ref _materialStressFormatter, value);
        }
        /// <summary>
        /// The applied unit symbol for <see cref="Units.SpringUnitType.LinearStiffness" />.
        /// </summary>
        public IUnitSymbol SpringLinearStiffnessSymbol
        {
            get => _springLinearStiffnessSymbol;
            set => this.SetProperty(ref _springLinearStiffnessSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for <see cref="Units.SpringUnitType.LinearStiffness" />.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter SpringLinearStiffnessFormatter
        {
            get => _springLinearStiffnessFormatter;
            set => this.SetProperty(ref _springLinearStiffnessFormatter, value);
        }

        /// <summary>
        /// The applied unit symbol for <see cref="Units.SpringUnitType.RotationalStiffness" />.
        /// </summary>
        public IUnitSymbol SpringRotationalStiffnessSymbol
        {
            get => _springRotationalStiffnessSymbol;
            set => this.SetProperty(ref _springRotationalStiffnessSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for <see cref="Units.SpringUnitType.RotationalStiffness" />.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter SpringRotationalStiffnessFormatter
        {
            get => _springRotationalStiffnessFormatter;
            set => this.SetProperty(ref _springRotationalStiffnessFormatter, value);
        }

        /// <summary>
        /// The applied unit symbol for <see cref="Units.ForcesUnitType.Force" />.
        /// </summary>
        public IUnitSymbol ForcesForceSymbol
        {
            get => _forcesForceSymbol;
            set => this.SetProperty(ref _forcesForceSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for <see cref="Units.ForcesUnitType.Force" />.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter ForcesForceFormatter
        {
            get => _forcesForceFormatter;
            set => this.SetProperty(ref _forcesForceFormatter, value);
        }

        /// <summary>
        /// The applied unit symbol for force per length.
        /// </summary>
        public IUnitSymbol ForcesForcePerLengthSymbol
        {
            get => _forcesForcePerLengthSymbol;
            set => this.SetProperty(ref _forcesForcePerLengthSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for force per length.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter ForcesForcePerLengthFormatter
        {
            get => _forcesForcePerLengthFormatter;
            set => this.SetProperty(ref _forcesForcePerLengthFormatter, value);
        }

        /// <summary>
        /// The applied unit symbol for <see cref="Units.ForcesUnitType.ForcePerArea" />.
        /// </summary>
        public IUnitSymbol ForcesForcePerAreaSymbol
        {
            get => _forcesForcePerAreaSymbol;
            set => this.SetProperty(ref _forcesForcePerAreaSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for <see cref="Units.ForcesUnitType.ForcePerArea" />.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter ForcesForcePerAreaFormatter
        {
            get => _forcesForcePerAreaFormatter;
            set => this.SetProperty(ref _forcesForcePerAreaFormatter, value);
        }

        /// <summary>
        /// The applied unit symbol for <see cref="Units.ForcesUnitType.Moment" />.
        /// </summary>
        public IUnitSymbol ForcesMomentSymbol
        {
            get => _forcesMomentSymbol;
            set => this.SetProperty(ref _forcesMomentSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for <see cref="Units.ForcesUnitType.Moment" />.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter ForcesMomentFormatter
        {
            get => _forcesMomentFormatter;
            set => this.SetProperty(ref _forcesMomentFormatter, value);
        }

        /// <summary>
        /// The applied unit symbol for <see cref="Units.ForcesUnitType.MomentPerLength" />.
        /// </summary>
        public IUnitSymbol ForcesMomentPerLengthSymbol
        {
            get => _forcesMomentPerLengthSymbol;
            set => this.SetProperty(ref _forcesMomentPerLengthSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for <see cref="Units.ForcesUnitType.MomentPerLength" />.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter ForcesMomentPerLengthFormatter
        {
            get => _forcesMomentPerLengthFormatter;
            set => this.SetProperty(ref _forcesMomentPerLengthFormatter, value);
        }

        /// <summary>
        /// The applied unit symbol for displacement rotation.
        /// </summary>
        public IUnitSymbol DisplacementRotationSymbol
        {
            get => _displacementRotationSymbol;
            set => this.SetProperty(ref _displacementRotationSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for displacement rotation.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter DisplacementRotationFormatter
        {
            get => _displacementRotationFormatter;
            set => this.SetProperty(ref _displacementRotationFormatter, value);
        }

        /// <summary>
        /// The applied unit symbol for <see cref="Units.DisplacementUnitType.Translation" />.
        /// </summary>
        public IUnitSymbol DisplacementTranslationSymbol
        {
            get => _displacementTranslationSymbol;
            set => this.SetProperty(ref _displacementTranslationSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for <see cref="Units.DisplacementUnitType.Translation" />.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter DisplacementTranslationFormatter
        {
            get => _displacementTranslationFormatter;
            set => this.SetProperty(ref _displacementTranslationFormatter, value);
        }

        /// <summary>
        /// The applied unit symbol for <see cref="Units.ReinforcementUnitType.Area" />.
        /// </summary>
        public IUnitSymbol ReinforcementAreaSymbol
        {
            get => _reinforcementAreaSymbol;
            set => this.SetProperty(ref _reinforcementAreaSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for <see cref="Units.ReinforcementUnitType.Area" />.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter ReinforcementAreaFormatter
        {
            get => _reinforcementAreaFormatter;
            set => this.SetProperty(ref _reinforcementAreaFormatter, value);
        }

        /// <summary>
        /// The applied unit symbol for <see cref="Units.ReinforcementUnitType.AreaPerLength" />.
        /// </summary>
        public IUnitSymbol ReinforcementAreaPerLengthSymbol
        {
            get => _reinforcementAreaPerLengthSymbol;
            set => this.SetProperty(ref _reinforcementAreaPerLengthSymbol, value);
        }

        /// <summary>
        /// The applied unit value formatter for <see cref="Units.ReinforcementUnitType.AreaPerLength" />.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter ReinforcementAreaPerLengthFormatter
        {
            get => _reinforcementAreaPerLengthFormatter;
            set => this.SetProperty(ref _reinforcementAreaPerLengthFormatter, value);
        }
        #endregion

        // Additional
        #region Properties - Additional
        /// <summary>
        /// Gets the percent unit symbol.
        /// </summary>
        public IUnitSymbol PercentSymbol => _percentSymbol;

        /// <summary>
        /// Gets the percent unit value formatter.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter PercentFormatter => _percentFormatter;

        /// <summary>
        /// Gets the per mille unit symbol.
        /// </summary>
        public IUnitSymbol PerMilleSymbol => _perMilleSymbol;

        /// <summary>
        /// Gets the per mille unit value formatter.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter PerMilleFormatter => _perMilleFormatter;

        /// <summary>
        /// Gets the poisson ratio formatter.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter PoissonRatioFormatter => _poissonRatioFormatter;

        /// <summary>
        /// Gets the poisson ratio unit symbol.
        /// </summary>
        public IUnitSymbol PoissonRatioSymbol => _poissonRatioSymbol;

        /// <summary>
        /// Gets the plate cracking coefficient formatter.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter PlateCrackingCoefficientFormatter => _plateCrackingCoefficientFormatter;

        /// <summary>
        /// Gets the stiffener cracking coefficient formatter.
        /// </summary>
        public Units.Formatters.IUnitValueFormatter StiffenerCrackingCoefficientFormatter => _stiffenerCrackingCoefficientFormatter;
        #endregion
    }
}
