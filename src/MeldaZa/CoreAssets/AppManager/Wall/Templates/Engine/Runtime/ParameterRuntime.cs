/*
 * Builds each template parameter once, at construction: the stored value and every select option
 * are parsed by the parameter's declared type, and the overriding expression is split into its
 * text and its order. Groups and group sets collect these parameters under a name. Within a
 * parameter, only IsReadOnly and Value can be set after construction.
 */
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Storage;
using TemplateParsing;
using UnitSupport;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.Runtime
{
    /// <summary>
    /// A template parameter for one unit system and design code: its start value, its options
    /// and whether it is currently read-only.
    /// </summary>
    public sealed class ParameterRuntime
    {
        private readonly TemplateParameterDefinition definition;
        private readonly string name;
        private readonly object effectiveValue;
        private readonly List<ParameterOption> selectOptions;
        private readonly UnitParameterInfo unitInfo;
        private readonly string parameterOverrideExpression;
        private readonly int parameterOverrideOrder;

        internal ParameterRuntime(TemplateParameterDefinition definition, TemplateParameterValueDefinition value, string name, IList<TemplateSelectOption> options, UnitParameterInfo unitInfo)
        {
            this.definition = definition;
            this.name = name;
            this.unitInfo = unitInfo;
            // effectiveValue stays null when no value is given or its text does not parse as the
            // declared type; unlike the options, it does not fall back to the raw text.
            if (value != null && TemplateValueParser.TryParseParameterValue(definition.Type, value.Value, out ParameterValue parsed))
            {
                effectiveValue = parsed.ToValue(definition.Type);
            }
            // Each option value is parsed by the declared type and falls back to its raw text on
            // failure; a missing display text falls back to the value text. A null options list
            // leaves selectOptions null.
            selectOptions = options?.Select(o => new ParameterOption(TemplateValueParser.TryParseParameterValue(definition.Type, o.Value, out ParameterValue v) ? v.ToValue(definition.Type) : o.Value, o.Text ?? o.Value)).ToList();
            // The return value is ignored, so both fields keep whatever the call writes to its out
            // parameters, even when parsing fails.
            TemplateValueParser.TryParseOrderedExpression(definition.OverridingExpression, out parameterOverrideExpression, out parameterOverrideOrder);
        }

        public TemplateParameterDefinition Definition => definition;

        public string Name => name;

        public object EffectiveValue => effectiveValue;

        /// <summary>
        /// Null when the template gives no options for this unit system and design code.
        /// </summary>
        public List<ParameterOption> SelectOptions => selectOptions;

        public UnitParameterInfo UnitInfo => unitInfo;

        /// <summary>
        /// The constructor never sets this, so a new parameter starts editable.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// The last value taken from the editor, as literal.
        /// </summary>
        public ParameterValue Value { get; set; }

        public string ParameterOverrideExpression => parameterOverrideExpression;

        public int ParameterOverrideOrder => parameterOverrideOrder;
    }

    public sealed class ParameterOption
    {
        public ParameterOption(object value, string displayValue)
        {
            Value = value;
            DisplayValue = displayValue;
        }

        public object Value { get; }

        public string DisplayValue { get; }
    }

    public sealed class ParameterRuntimeGroup
    {
        public string Name { get; set; }

        public List<ParameterRuntime> Parameters { get; } = new List<ParameterRuntime>();
    }

    public sealed class ParameterRuntimeGroupSet
    {
        public string Name { get; set; }

        public List<ParameterRuntimeGroup> ParameterGroups { get; } = new List<ParameterRuntimeGroup>();
    }
}
