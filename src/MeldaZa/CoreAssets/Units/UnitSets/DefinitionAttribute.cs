namespace MeldaZa.CoreAssets.Units.UnitSets
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Formatters;
    using Infrastructure.Exceptions;
    using Infrastructure.Extensions;
    using UnitFormatting;
    using UnitSetTypes;

    /// <summary>
    /// Provides support for associating unit sets with specific units and defining the types and degrees of precision and formatting that are appropriate for the properties that those unit sets define. Provides support also for easily determining the default formatting for a specific unit set unit.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    public sealed class DefinitionAttribute
    {
        /// <summary>
        /// Shared instance behind Empty, built by the private constructor, so its UnitSet and
        /// DefaultUnit stay null. IsEmpty recognises it only by reference.
        /// </summary>
        private static readonly DefinitionAttribute Instance = new DefinitionAttribute();
        /// <summary>
        /// Holds one definition per symbol. AddDefinition uses Dictionary.Add, so registering the
        /// same symbol a second time throws ArgumentException.
        /// </summary>
        private readonly Dictionary<IUnitSymbol, IFormattedValueFactory> unitsDefinitions = new Dictionary<IUnitSymbol, IFormattedValueFactory>();
        private IUnit defaultUnit;
        private IUnitSet unitSet;

        /// <summary>
        /// Used only for Empty. Check IsEmpty before relying on UnitSet, DefaultUnit or UnitCode.
        /// </summary>
        private DefinitionAttribute()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DefinitionAttribute"/> class, specifying the <paramref name="unitSet"/> to which a <see cref="IProperty"/> belongs and the <paramref name="defaultUnit"/> to use for formatting "property" values.
        /// </summary>
        /// <param name="unitSet">The <see cref="IUnitSet"/> to associate with the <see cref="IProperty"/> for which a defining attribute is being created. Cannot be <c>null</c>.</param>
        /// <param name="defaultUnit">The <see cref="IUnit"/> with which the <paramref name="unitSet"/> will try to format values. Cannot be <c>null</c>.</param>
        public DefinitionAttribute(IUnitSet unitSet, IUnit defaultUnit)
        {
            CoreUtilities.Guard.RequireNotNull(unitSet, "unitSet", Component.AppManager, "{CECC6A96-9AB0-4B6A-8803-F50F307B75D9}");
            CoreUtilities.Guard.RequireNotNull(defaultUnit, "defaultUnitSetUnit", Component.AppManager, "{4C53390F-3F20-44A0-B651-F248F3292AEA}");

            this.UnitSet = unitSet;
            this.DefaultUnit = defaultUnit;
        }

        /// <summary>
        /// Gets an empty <see cref="DefinitionAttribute"/>.
        /// </summary>
        /// <value>An empty <see cref="DefinitionAttribute"/>.</value>
        public static DefinitionAttribute Empty
        {
            get { return Instance; }
        }

        /// <summary>
        /// Gets the <see cref="IUnit"/> with which the <see cref="UnitSet"/> will try to format values.
        /// </summary>
        /// <value>The <see cref="IUnit"/> with which the <see cref="UnitSet"/> will try to format values.</value>
        public IUnit DefaultUnit
        {
            get
            {
                return this.defaultUnit;
            }

            private set
            {
                this.defaultUnit = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="DefinitionAttribute"/> is empty.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if this instance is empty; otherwise, <see langword="false"/>.
        /// </value>
        public bool IsEmpty
        {
            // Reference test: an attribute built with the public constructor is never empty, even
            // with no definitions added.
            get { return ReferenceEquals(Instance, this); }
        }

        /// <summary>
        ///     Gets the <see cref="IUnitSet"/> with which the <see cref="DefinitionAttribute"/> is associated.
        /// </summary>
        /// <value>The <see cref="IUnitSet"/> with which the <see cref="DefinitionAttribute"/> is associated.</value>
        public IUnitSet UnitSet
        {
            get
            {
                return this.unitSet;
            }

            private set
            {
                this.unitSet = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="System.Enum"/> representing the unit code / unit type with which this <see cref="DefinitionAttribute"/>'s <see cref="DefaultUnit"/> is associated.
        /// </summary>
        /// <value>The <see cref="System.Enum"/> representing the unit code / unit type with which this <see cref="DefinitionAttribute"/>'s <see cref="DefaultUnit"/> is associated.</value>
        public Enum UnitCode
        {
            // Follows DefaultUnit, so SetDefaultUnit also changes the code reported here.
            get { return this.DefaultUnit.UnitCode; }
        }

        /// <summary>
        ///     Returns the minimum value that can be assigned to the given <paramref name="unitSetUnit" />
        /// </summary>
        /// <param name="unitSetUnit">The unit symbol.</param>
        /// <returns>The minimum value that can be assigned to a property represented by the given <paramref name="unitSetUnit" />.</returns>
        public double? GetMinValue(IUnit unitSetUnit)
        {
            CoreUtilities.Guard.RequireNotNull(unitSetUnit, "unitSetUnit", Component.Units, "{0C43D48B-9533-45E4-8385-7C24CBE25CC3}");

            // Definitions are keyed by the unit's symbol, not by the unit, so every unit carrying
            // that symbol object shares the same range.
            IFormattedValueFactory unitValueFormatter = this.unitsDefinitions.GetValue(unitSetUnit.UnitSymbol);
            if (unitValueFormatter == null)
            {
                return null;
            }

            // Only a RangeValidator carries a minimum. Any other factory, such as
            // AlwaysValidUnitRule, yields no minimum.
            RangeValidator closedRange = unitValueFormatter as RangeValidator;
            if (closedRange == null)
            {
                return null;
            }

            return closedRange.MinValue;
        }

        /// <summary>
        /// Returns the result of checking a specified <paramref name="value"/> against the definition registered for the specified <paramref name="unitSetUnit"/>.
        /// </summary>
        /// <param name="unitSetUnit">The unit whose definition the property value should be checked against.</param>
        /// <param name="unitValueFormatter">The <see cref="IUnitValueFormatter"/> to use to format the <paramref name="value"/> for the <paramref name="unitSetUnit"/>'s <see cref="IUnitSymbol"/>. May be <c>null</c>.</param>
        /// <param name="value">The property value to check.</param>
        /// <returns>An instance of <see cref="RangeCheckResult"/> representing the result of the check.</returns>
        public RangeCheckResult ValidateValue(IUnit unitSetUnit, IUnitValueFormatter unitValueFormatter, double value)
        {
            CoreUtilities.Guard.RequireNotNull(unitSetUnit, "unitSetUnit", Component.Units, "{2AF74B70-6B40-4336-ABA6-620039EA73D7}");

            IFormattedValueFactory unitSetUnitFormatter = this.unitsDefinitions.GetValue(unitSetUnit.UnitSymbol);

            // A unit with no registered definition accepts every value, and gets the shared
            // Success result.
            if (unitSetUnitFormatter == null)
            {
                return RangeCheckResult.Success;
            }

            return unitSetUnitFormatter.FormatValue(unitValueFormatter, value, unitSetUnit.UnitSymbol.SquareFormattedSymbol);
        }

        /// <summary>
        /// Associates a <paramref name="unitDefinition"/> with a range within which the associated value should be restricted.
        /// </summary>
        /// <param name="unitDefinition">The <see cref="IUnitSymbol"/> to associate with.</param>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        /// <returns>This very same <see cref="DefinitionAttribute"/> instance.</returns>
        public DefinitionAttribute AddDefinition(IUnitSymbol unitDefinition, double? minValue, double? maxValue)
        {
            CoreUtilities.Guard.RequireNotNull(unitDefinition, "unitDefinition", Component.Units, "{68916DB8-0DEC-4639-812B-7DAFC63848B4}");
            // The symbol must belong to exactly one unit of the set, compared by reference. A
            // foreign symbol, an equal but distinct symbol object, or one shared by two units
            // throws InvalidOperationException.
            if (this.UnitSet.Units.Count(x => ReferenceEquals(x.UnitSymbol, unitDefinition)) != 1)
            {
                throw new InvalidOperationException();
            }

            // Each call creates its own validator, so ranges are never shared between symbols.
            this.unitsDefinitions.Add(unitDefinition, new RangeValidator(minValue, maxValue) { TrimTrailingZeroes = true });

            // Returns this so that registrations can be chained.
            return this;
        }

        /// <summary>
        ///     Associates all <see cref="IUnitSymbol">unit symbols</see> within the unit set specified in the ctor
        ///     with a range within which the associated value should be restricted.
        /// </summary>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        public void AddAllDefinitions(double? minValue, double? maxValue)
        {
            // Gives every unit in the set the same range. It throws if any of their symbols was
            // already registered, so use it before, not after, single AddDefinition calls.
            this.AddDefinition(UnitSet.Units.Select(unit => unit.UnitSymbol), minValue, maxValue);
        }

        /// <summary>
        /// Associates one or several <paramref name="unitDefinitions"/> with a range within which the associated value should be restricted.
        /// </summary>
        /// <param name="unitDefinitions">
        /// The <see cref="IUnitSymbol">unit symbols</see> to associate with.
        /// </param>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        /// <returns>This very same <see cref="DefinitionAttribute"/> instance.</returns>
        public DefinitionAttribute AddDefinition(IEnumerable<IUnitSymbol> unitDefinitions, double? minValue, double? maxValue)
        {
            CoreUtilities.Guard.RequireNotNull(unitDefinitions, "unitDefinitions", Component.Units, "{75ABA86B-9698-4DF6-AA0B-204E47CE3B49}");

            // Not atomic: if one symbol throws, the symbols before it stay registered.
            foreach (IUnitSymbol unitDefinition in unitDefinitions)
            {
                this.AddDefinition(unitDefinition, minValue, maxValue);
            }

            return this;
        }

        /// <summary>
        /// Associates two unit symbols with a range within which the associated value should be restricted.
        /// </summary>
        /// <param name="firstUnitDefinition">The first <see cref="IUnitSymbol"/> to associate with.</param>
        /// <param name="secondUnitDefinition">The second <see cref="IUnitSymbol"/> to associate with.</param>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        /// <returns>This very same <see cref="DefinitionAttribute"/> instance.</returns>
        public DefinitionAttribute AddDefinition(IUnitSymbol firstUnitDefinition, IUnitSymbol secondUnitDefinition, double? minValue, double? maxValue)
        {
            CoreUtilities.Guard.RequireNotNull(firstUnitDefinition, "firstUnitDefinition", Component.Units, "{AB81EA3D-BA78-4342-9587-D232FF8A40B1}");
            CoreUtilities.Guard.RequireNotNull(secondUnitDefinition, "secondUnitDefinition", Component.Units, "{7730DC34-77F0-4C99-9F08-E0EAEBFDA777}");

            // Both arguments are checked before either is registered. Passing the same symbol
            // twice fails on the second add, after the first has been stored.
            return this.AddDefinition(new[] { firstUnitDefinition, secondUnitDefinition }, minValue, maxValue);
        }

        /// <summary>
        /// Sets the <see cref="DefaultUnit"/> property by finding a <see cref="IUnit"/>
        /// instance with the given <paramref name="unitSymbolName"/> within the 
        /// <see cref="UnitSet"/> and setting its <see cref="IUnit.UnitValueFormatter"/>'s
        /// <see cref="IUnitValueFormatter.Precision"/> to the given value.
        /// </summary>
        /// <param name="unitSymbolName">The unit symbol name.</param>
        /// <param name="precision">The precision to use when formatting.</param>
        public void SetDefaultUnit(string unitSymbolName, int precision)
        {
            // Lookup uses First, so an unknown name throws InvalidOperationException and
            // DefaultUnit is left unchanged.
            IUnit newDefaultUnit = this.UnitSet.GetUnit(unitSymbolName);
            // The precision is written to the formatter the unit exposes, not stored on this
            // attribute.
            newDefaultUnit.UnitValueFormatter.Precision = precision;
            this.DefaultUnit = newDefaultUnit;
        }
    }
}
