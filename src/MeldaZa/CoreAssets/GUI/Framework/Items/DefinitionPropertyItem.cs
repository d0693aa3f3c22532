using MeldaZa.CoreAssets.GUI.Framework.ModelEditor;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Units.Formatters;
using MeldaZa.CoreAssets.Units.UnitSets;
using System.Globalization;
using CoreUtilities;

namespace MeldaZa.CoreAssets.GUI.Framework.Items
{
    /// <summary>
    /// Holds the label, value and category of a displayed property.
    /// </summary>
    public sealed class DefinitionPropertyItem
    {
        #region Fields

        /// <summary>
        /// Joins the property name and a unit symbol with a single space. For example, "Length"
        /// with symbol "m" gives "Length m".
        /// </summary>
        private const string ConstLabelFormat = "{0} {1}";

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance.
        /// <br /><paramref name="propertyName"/> and <paramref name="value"/> must be non-null.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value of the property</param>
        /// <param name="category">The category of the property.</param>
        /// <exception cref="InvalidUsageException"><paramref name="propertyName"/> or <paramref name="value"/> is <see langword="null"/>.</exception>
        public DefinitionPropertyItem(string propertyName, string value, string category)
        {
            Guard.RequireNotNull(propertyName, nameof(propertyName), Component.GUIFramework, "{E42CF09F-57E8-49B3-A391-0E662DA6B3EB}");
            Guard.RequireNotNull(value, nameof(value), Component.GUIFramework, "{78ED5D96-47CC-46D6-BA32-4A8E72564BEF}");

            Label = propertyName;
            Value = value;

            // Category is not guarded, so it may be null.
            Category = category;
        }


        /// <summary>
        /// Initializes a new instance.
        /// <br />The <paramref name="unit"/>  is used to construct formatted <see cref="Label"/> and <see cref="Value"/>.
        /// <br />Specific to the <see cref="IModelEditorViewModel"/> property editor.
        /// <br /><paramref name="propertyName"/>, <paramref name="value"/> and <paramref name="unit"/> must be non-null.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value of the property.</param>
        /// <param name="category">The category of the property.</param>
        /// <param name="unit">The unit to use for constructing the property.</param>
        /// <exception cref="InvalidUsageException"><paramref name="propertyName"/> or <paramref name="value"/> or <paramref name="unit"/> is <see langword="null"/>.</exception>
        public DefinitionPropertyItem(string propertyName, object value, string category, IUnit unit)
        {
            Guard.RequireNotNull(propertyName, nameof(propertyName), Component.GUIFramework, "{6C73D67D-3AFF-4A14-AD8A-43CD57CE729E}");
            Guard.RequireNotNull(value, nameof(value), Component.GUIFramework, "{27201231-949A-41CB-9DDA-04BAB848ACD8}");
            Guard.RequireNotNull(unit, nameof(unit), Component.GUIFramework, "{BAFE37FF-D85B-4740-B197-416D129719F2}");

            // The label uses the unit's square formatted symbol, not its plain symbol. For
            // example, with a name "Area" and a symbol formatted as "m²", the label is "Area m²".
            Label = string.Format(CultureInfo.CurrentCulture, ConstLabelFormat, propertyName, unit.UnitSymbol.SquareFormattedSymbol);
            // The value is turned into text with the current ToString before formatting, so the
            // formatter receives text, never the raw object.
            Value = unit.UnitValueFormatter.CreateDisplayValue(value.ToString());

            Category = category;
        }

        /// <summary>
        /// Initializes a new instance.
        /// <br />The <paramref name="unitValueFormatter"/>  is used to create formatted <see cref="Value"/> of the property.
        /// <br />Specific to the unit aware <see cref="IModelEditorViewModel"/> property editor.
        /// <br /><paramref name="propertyName"/>, <paramref name="value"/> and <paramref name="unitValueFormatter"/> must be non-null.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value of the property.</param>
        /// <param name="category">The category of the property.</param>
        /// <param name="unitValueFormatter">The formatter to format <paramref name="value"/>.</param>
        /// <exception cref="InvalidUsageException"><paramref name="propertyName"/> or <paramref name="value"/> or <paramref name="unitValueFormatter"/> is <see langword="null"/>.</exception>
        public DefinitionPropertyItem(string propertyName, object value, string category, IUnitValueFormatter unitValueFormatter)
        {
            Guard.RequireNotNull(propertyName, nameof(propertyName), Component.GUIFramework, "{586E0680-D602-428C-BF8F-94D9D57870CF}");
            Guard.RequireNotNull(value, nameof(value), Component.GUIFramework, "{015A3C0A-7A18-4117-8526-6F2A1BB2D8FA}");
            Guard.RequireNotNull(unitValueFormatter, nameof(unitValueFormatter), Component.GUIFramework, "{8AEE9735-670F-41A4-8BC6-D01BEA918888}");

            Label = propertyName;

            // The label carries no unit symbol here; only the value is formatted.
            Value = unitValueFormatter.CreateDisplayValue(value.ToString());

            Category = category;
        }

        /// <summary>
        /// Initializes a new instance.
        /// <br /><paramref name="propertyName"/> and <paramref name="value"/> must be non-null.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value of the property.</param>
        /// <exception cref="InvalidUsageException"><paramref name="propertyName"/> or <paramref name="value"/> is <see langword="null"/>.</exception>
        public DefinitionPropertyItem(string propertyName, string value)
        {
            Guard.RequireNotNull(propertyName, nameof(propertyName), Component.GUIFramework, "{645A9679-1986-41C7-B5ED-3363569FA29B}");
            Guard.RequireNotNull(value, nameof(value), Component.GUIFramework, "{6E47E56F-427D-4DD5-B4D6-74887C2DB629}");

            Label = propertyName;
            // This constructor sets no category, so Category stays null.
            Value = value;
        }

        /// <summary>
        /// Initializes a new instance.
        /// <br />The <paramref name="unitValueFormatter"/>  is used to create formatted <see cref="Value"/> of the property.
        /// <br />Specific to the unit aware <see cref="IModelEditorViewModel"/> property editor.
        /// <br /><paramref name="propertyName"/>, <paramref name="value"/> and <paramref name="unitValueFormatter"/> must be non-null.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value of the property.</param>
        /// <param name="unitValueFormatter">The formatter to format <paramref name="value"/>.</param>
        /// <param name="unitSymbol">The symbol of the unit, applicable for <paramref name="value"/>.</param>
        /// <exception cref="InvalidUsageException"><paramref name="propertyName"/> or <paramref name="value"/> or <paramref name="unitValueFormatter"/> is <see langword="null"/>.</exception>
        public DefinitionPropertyItem(string propertyName, object value, IUnitValueFormatter unitValueFormatter, string unitSymbol)
        {
            Guard.RequireNotNull(propertyName, nameof(propertyName), Component.GUIFramework, "{E1AB07D1-5D4D-42B3-A646-6F4DEA7983ED}");
            Guard.RequireNotNull(value, nameof(value), Component.GUIFramework, "{1C09C158-C1C8-41DE-95C7-132E47FEE0B8}");
            Guard.RequireNotNull(unitValueFormatter, nameof(unitValueFormatter), Component.GUIFramework, "{0C7E8EEA-4AF4-4261-93BB-7DDB09C68DD9}");

            // The unit symbol is not guarded; when it is null, the composite format writes an
            // empty string, leaving the label as the name followed by a trailing space.
            Label = string.Format(CultureInfo.CurrentCulture, ConstLabelFormat, propertyName, unitSymbol);

            // This constructor sets no category, so Category stays null.
            Value = unitValueFormatter.CreateDisplayValue(value.ToString());
        }

        /// <summary>
        /// Initializes a new instance.
        /// <br />The <paramref name="unitValueFormatter"/>  is used to create formatted <see cref="Value"/> of the property.
        /// <br />Specific to the unit aware <see cref="IModelEditorViewModel"/> property editor.
        /// <br /><paramref name="propertyName"/>, <paramref name="value"/> and <paramref name="unitValueFormatter"/> must be non-null.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value of the property.</param>
        /// <param name="unitValueFormatter">The formatter to format <paramref name="value"/>.</param>
        /// <param name="unitSymbol">The symbol of the unit, applicable for <paramref name="value"/>.</param>
        /// <param name="category">The category of the property.</param>
        /// <exception cref="InvalidUsageException"><paramref name="propertyName"/> or <paramref name="value"/> or <paramref name="unitValueFormatter"/> is <see langword="null"/>.</exception>
        public DefinitionPropertyItem(string propertyName, object value, IUnitValueFormatter unitValueFormatter, string unitSymbol, string category)
        {
            // These guards reuse the same identifiers as the four-argument overload, so a failure
            // from either overload reports the same identifier.
            Guard.RequireNotNull(propertyName, nameof(propertyName), Component.GUIFramework, "{E1AB07D1-5D4D-42B3-A646-6F4DEA7983ED}");
            Guard.RequireNotNull(value, nameof(value), Component.GUIFramework, "{1C09C158-C1C8-41DE-95C7-132E47FEE0B8}");
            Guard.RequireNotNull(unitValueFormatter, nameof(unitValueFormatter), Component.GUIFramework, "{0C7E8EEA-4AF4-4261-93BB-7DDB09C68DD9}");

            // A null unit symbol leaves the label as the name followed by a trailing space.
            Label = string.Format(CultureInfo.CurrentCulture, ConstLabelFormat, propertyName, unitSymbol);

            Value = unitValueFormatter.CreateDisplayValue(value.ToString());

            Category = category;
        }

        /// <summary>
        /// Initializes a new instance.
        /// <br />The <paramref name="unitValueFormatter"/>  is used to create formatted <see cref="Value"/> of the property.
        /// <br />Specific to the unit aware <see cref="IModelEditorViewModel"/> property editor.
        /// <br /><b>All parameters must be non-null.</b>
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value of the property.</param>
        /// <param name="unitValueFormatter">The formatter to format <paramref name="value"/>.</param>
        /// <exception cref="InvalidUsageException"><paramref name="propertyName"/> or <paramref name="value"/> or <paramref name="unitValueFormatter"/> is <see langword="null"/>.</exception>
        public DefinitionPropertyItem(string propertyName, object value, IUnitValueFormatter unitValueFormatter)
        {
            Guard.RequireNotNull(propertyName, nameof(propertyName), Component.GUIFramework, "{CA0286D0-163C-4FB0-B111-92FA486A265A}");
            Guard.RequireNotNull(value, nameof(value), Component.GUIFramework, "{757DD450-88A5-466D-950D-4A8AD14A345C}");
            Guard.RequireNotNull(unitValueFormatter, nameof(unitValueFormatter), Component.GUIFramework, "{A522D973-2EEC-45EF-A92E-3EF7FA9358A4}");

            // The label carries no unit symbol and Category stays null.
            Label = propertyName;

            Value = unitValueFormatter.CreateDisplayValue(value.ToString());
        }

        #endregion Constructors

        #region Properties.Public

        /// <summary>
        /// The label of the property.
        /// <br />May include a formatted unit symbol.
        /// </summary>
        public string Label { get; private set; }

        /// <summary>
        /// The value of the property.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// The category of the property.
        /// </summary>
        public string Category { get; private set; }

        /// <summary>
        /// The order index of the property.
        /// </summary>
        public int OrderIndex { get; set; } = 0;
        #endregion Properties.Public
    }
}
