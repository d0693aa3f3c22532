/*
 * Builds the grouped list of unit rows behind the wall unit settings, each row pairing a measured
 * quantity with its unit and its display precision. The constructor runs once and creates six
 * groups (dimensions, materials, springs, forces, displacements and reinforcement) in that fixed
 * order. Each row gets the same live units object, a second units object, and a unit system
 * preset. It also gets a getter and setter pair for the unit and another for the precision. After
 * construction the view reads the groups through UnitGroups and the edited units object through
 * Units.
 */
using System.Windows;
using Conversions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units;
using Telerik.Windows.Data;

namespace MeldaZa.Products.Wall.ViewModels.Settings.Units
{
    /// <summary>
    /// Exposes a group collection and a units object that are both filled or set only in the
    /// constructor, so later code sees a complete list.
    /// </summary>
    internal sealed class UnitsViewModel : NotifyPropertyChangedObjectBase
    {
        /// <summary>
        /// The same instance handed to every row, so edits made through the rows land on the object
        /// that Units later returns.
        /// </summary>
        private readonly IWallUnits wallUnits;
        /// <summary>
        /// Created at field initialisation, so it exists before the constructor adds to it through
        /// UnitGroups.
        /// </summary>
        private readonly RadObservableCollection<UnitsGroup> unitGroups = new RadObservableCollection<UnitsGroup>();

        /// <summary>
        /// Both units objects are passed unchanged to every row. The unit system is used only to
        /// build the preset.
        /// </summary>
        public UnitsViewModel(IWallUnits units, IWallUnits defaultUnits, UnitSystem unitSystem)
        {
            wallUnits = units;

            // One preset serves all rows. Each row takes two of its properties, a unit and a
            // precision, whose names match the row's quantity.
            var precisions = new UnitPreset(unitSystem);

            // Group headers come from the localised resource strings, so their text follows the
            // current culture.
            var dimensionGroup = new UnitsGroup(Strings.StringDimensions_UPPER);
            // Argument order for every row: units, defaultUnits, label, unit getter, unit setter,
            // precision getter, precision setter, preset unit, preset precision. For this row the
            // generic LengthUnit fixes the unit type, and the four lambdas and two preset values
            // all refer to DimensionStructure and DimensionStructurePrecision. Angles, a few lines
            // down, use AngleUnit instead.
            dimensionGroup.AddUnit(new UnitViewModel<LengthUnit>(units, defaultUnits, Strings.StringStructure, z => z.DimensionStructure, (z, value) => z.DimensionStructure = value, z => z.DimensionStructurePrecision, (z, value) => z.DimensionStructurePrecision = value, precisions.DimensionStructure, precisions.DimensionStructurePrecision));
            dimensionGroup.AddUnit(new UnitViewModel<LengthUnit>(units, defaultUnits, Strings.StringSection, z => z.DimensionSection, (z, value) => z.DimensionSection = value, z => z.DimensionSectionPrecision, (z, value) => z.DimensionSectionPrecision = value, precisions.DimensionSection, precisions.DimensionSectionPrecision));
            dimensionGroup.AddUnit(new UnitViewModel<AngleUnit>(units, defaultUnits, Strings.StringAngle, z => z.DimensionAngle, (z, value) => z.DimensionAngle = value, z => z.DimensionAnglePrecision, (z, value) => z.DimensionAnglePrecision = value, precisions.DimensionAngle, precisions.DimensionAnglePrecision));
            // Groups are appended in construction order, so dimensions come first and
            // reinforcement last in the collection.
            UnitGroups.Add(dimensionGroup);

            // Five material rows mix weight per volume, force per area (used three times), and
            // dimensionless strain.
            var materialsGroup = new UnitsGroup(Strings.StringStringMaterials_UPPER);
            materialsGroup.AddUnit(new UnitViewModel<DensityAndUnitWeightUnit>(units, defaultUnits, Strings.StringWeightVolume, z => z.MaterialWeightVolume, (z, value) => z.MaterialWeightVolume = value, z => z.MaterialWeightVolumePrecision, (z, value) => z.MaterialWeightVolumePrecision = value, precisions.MaterialWeightVolume, precisions.MaterialWeightVolumePrecision));
            materialsGroup.AddUnit(new UnitViewModel<ForcePerAreaUnit>(units, defaultUnits, Strings.StringYoungsModulus_PASCAL, z => z.MaterialYoungModulus, (z, value) => z.MaterialYoungModulus = value, z => z.MaterialYoungModulusPrecision, (z, value) => z.MaterialYoungModulusPrecision = value, precisions.MaterialYoungModulus, precisions.MaterialYoungModulusPrecision));
            materialsGroup.AddUnit(new UnitViewModel<ForcePerAreaUnit>(units, defaultUnits, Strings.StringStrength, z => z.MaterialStrength, (z, value) => z.MaterialStrength = value, z => z.MaterialStrengthPrecision, (z, value) => z.MaterialStrengthPrecision = value, precisions.MaterialStrength, precisions.MaterialStrengthPrecision));
            materialsGroup.AddUnit(new UnitViewModel<DimensionlessUnit>(units, defaultUnits, Strings.StringStrain, z => z.MaterialStrain, (z, value) => z.MaterialStrain = value, z => z.MaterialStrainPrecision, (z, value) => z.MaterialStrainPrecision = value, precisions.MaterialStrain, precisions.MaterialStrainPrecision));
            materialsGroup.AddUnit(new UnitViewModel<ForcePerAreaUnit>(units, defaultUnits, Strings.StringStress, z => z.MaterialStress, (z, value) => units.MaterialStress = value, z => z.MaterialStressPrecision, (z, value) => z.MaterialStressPrecision = value, precisions.MaterialStress, precisions.MaterialStressPrecision));
            UnitGroups.Add(materialsGroup);

            // Linear stiffness uses force per length and rotational stiffness uses moment per
            // angle, so the two spring rows have different unit types.
            var springsGroup = new UnitsGroup(Strings.StringSprings_UPPER);
            springsGroup.AddUnit(new UnitViewModel<ForcePerLengthUnit>(units, defaultUnits, Strings.StringLinearStiffness_PASCAL, z => z.SpringLinearStiffness, (z, value) => z.SpringLinearStiffness = value, z => z.SpringLinearStiffnessPrecision, (z, value) => z.SpringLinearStiffnessPrecision = value, precisions.SpringLinearStiffness, precisions.SpringLinearStiffnessPrecision));
            springsGroup.AddUnit(new UnitViewModel<MomentPerAngleUnit>(units, defaultUnits, Strings.StringRotationalStiffness_PASCAL, z => z.SpringRotationalStiffness, (z, value) => z.SpringRotationalStiffness = value, z => z.SpringRotationalStiffnessPrecision, (z, value) => z.SpringRotationalStiffnessPrecision = value, precisions.SpringRotationalStiffness, precisions.SpringRotationalStiffnessPrecision));
            UnitGroups.Add(springsGroup);

            // Five force rows, running from plain force and force per length or area to moment and
            // moment per length.
            var forcesGroup = new UnitsGroup(Strings.StringForces_UPPER);
            forcesGroup.AddUnit(new UnitViewModel<ForceUnit>(units, defaultUnits, Strings.StringForce, z => z.ForcesForce, (z, value) => z.ForcesForce = value, z => z.ForcesForcePrecision, (z, value) => z.ForcesForcePrecision = value, precisions.ForcesForce, precisions.ForcesForcePrecision));
            forcesGroup.AddUnit(new UnitViewModel<ForcePerLengthUnit>(units, defaultUnits, Strings.StringForceLength_PASCAL, z => z.ForcesForcePerLength, (z, value) => z.ForcesForcePerLength = value, z => z.ForcesForcePerLengthPrecision, (z, value) => z.ForcesForcePerLengthPrecision = value, precisions.ForcesForcePerLength, precisions.ForcesForcePerLengthPrecision));
            forcesGroup.AddUnit(new UnitViewModel<ForcePerAreaUnit>(units, defaultUnits, Strings.StringForceArea_PASCAL, z => z.ForcesForcePerArea, (z, value) => z.ForcesForcePerArea = value, z => z.ForcesForcePerAreaPrecision, (z, value) => z.ForcesForcePerAreaPrecision = value, precisions.ForcesForcePerArea, precisions.ForcesForcePerAreaPrecision));
            forcesGroup.AddUnit(new UnitViewModel<MomentUnit>(units, defaultUnits, Strings.StringMoment, z => z.ForcesMoment, (z, value) => z.ForcesMoment = value, z => z.ForcesMomentPrecision, (z, value) => z.ForcesMomentPrecision = value, precisions.ForcesMoment, precisions.ForcesMomentPrecision));
            forcesGroup.AddUnit(new UnitViewModel<MomentPerLengthUnit>(units, defaultUnits, Strings.StringMomentLength_PASCAL, z => z.ForcesMomentPerLength, (z, value) => z.ForcesMomentPerLength = value, z => z.ForcesMomentPerLengthPrecision, (z, value) => z.ForcesMomentPerLengthPrecision = value, precisions.ForcesMomentPerLength, precisions.ForcesMomentPerLengthPrecision));
            UnitGroups.Add(forcesGroup);

            // Rotation is listed before translation here, while the setters pair each row with its
            // own properties just as in the other groups.
            var displacementsGroup = new UnitsGroup(Strings.StringDisplacement_UPPER);
            displacementsGroup.AddUnit(new UnitViewModel<AngleUnit>(units, defaultUnits, Strings.StringRotation, z => z.DisplacementRotation, (z, value) => z.DisplacementRotation = value, z => z.DisplacementRotationPrecision, (z, value) => z.DisplacementRotationPrecision = value, precisions.DisplacementRotation, precisions.DisplacementRotationPrecision));
            displacementsGroup.AddUnit(new UnitViewModel<LengthUnit>(units, defaultUnits, Strings.StringTranslation, z => z.DisplacementTranslation, (z, value) => z.DisplacementTranslation = value, z => z.DisplacementTranslationPrecision, (z, value) => z.DisplacementTranslationPrecision = value, precisions.DisplacementTranslation, precisions.DisplacementTranslationPrecision));
            UnitGroups.Add(displacementsGroup);

            // The last group has two rows, plain area and area per length, which brings the total
            // to nineteen rows across the six groups.
            var reinforcementsGroup = new UnitsGroup(Strings.StringReinforcement_UPPER);
            reinforcementsGroup.AddUnit(new UnitViewModel<AreaUnit>(units, defaultUnits, Strings.StringArea, z => z.ReinforcementArea, (z, value) => z.ReinforcementArea = value, z => z.ReinforcementAreaPrecision, (z, value) => z.ReinforcementAreaPrecision = value, precisions.ReinforcementArea, precisions.ReinforcementAreaPrecision));
            reinforcementsGroup.AddUnit(new UnitViewModel<AreaPerLengthUnit>(units, defaultUnits, Strings.StringAreaLength_PASCAL, z => z.ReinforcementAreaPerLength, (z, value) => z.ReinforcementAreaPerLength = value, z => z.ReinforcementAreaPerLengthPrecision, (z, value) => z.ReinforcementAreaPerLengthPrecision = value, precisions.ReinforcementAreaPerLength, precisions.ReinforcementAreaPerLengthPrecision));
            UnitGroups.Add(reinforcementsGroup);
        }

        /// <summary>
        /// Returns the field itself, not a copy, so anything added or removed here changes the list
        /// the view shows.
        /// </summary>
        public RadObservableCollection<UnitsGroup> UnitGroups => unitGroups;

        /// <summary>
        /// Returns the units object passed to the constructor, which the rows have been editing, so
        /// callers read the user's choices from it.
        /// </summary>
        public IWallUnits Units => wallUnits;
    }
}
