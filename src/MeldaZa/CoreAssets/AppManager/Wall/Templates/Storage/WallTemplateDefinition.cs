/*
 * Describes one template file as read by LocalizationService.DeserializeToROS: the template, its
 * images, parameter group sets, groups and parameters, each parameter with its values, select
 * options and validation scripts. The template, sets, groups, values and option sets implement
 * ISpecificEntity, and each of their UnitSystems and DesignCodes attributes defaults to All, so an
 * entry without them applies to every unit system and design code. List properties start empty and
 * CodeItem properties start as an empty CodeItem, so absent elements leave no null list or item to
 * check.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates.Storage
{
    /// <summary>
    /// One template: its parameters and the script that builds the model from them.
    /// </summary>
    [XmlRoot("WallTemplate", Namespace = TemplatesPackage.XmlNamespace)]
    public sealed class WallTemplateDefinition : ISpecificEntity
    {
        [XmlAttribute]
        public string DisplayName { get; set; }

        [XmlAttribute]
        public UnitSystemSpecs UnitSystems { get; set; } = UnitSystemSpecs.All;

        [XmlAttribute]
        public DesignCodeSpecs DesignCodes { get; set; } = DesignCodeSpecs.All;

        /// <summary>
        /// GetImageFromSvg takes the first image of the requested type, so a later image of the
        /// same type is never drawn.
        /// </summary>
        [XmlElement("Image")]
        public List<TemplateImageDefinition> Images { get; set; } = new List<TemplateImageDefinition>();

        [XmlElement("ParameterGroupSet")]
        public List<TemplateParameterGroupSetDefinition> ParameterGroupSets { get; set; } = new List<TemplateParameterGroupSetDefinition>();

        /// <summary>
        /// Read from a Geometry element whose text is the script; TemplatesValidator reports an
        /// error when that text is blank.
        /// </summary>
        public CodeItem Geometry { get; set; } = new CodeItem();
    }

    /// <summary>
    /// A picture of the template, base 64 encoded.
    /// </summary>
    public sealed class TemplateImageDefinition
    {
        [XmlAttribute]
        public TemplateFileType Type { get; set; }

        [XmlText]
        public string Data { get; set; }
    }

    /// <summary>
    /// Script text of a template.
    /// </summary>
    public class CodeItem
    {
        /// <summary>
        /// XmlSerializer needs this constructor; it creates the item first and then fills Code from
        /// the element text.
        /// </summary>
        public CodeItem()
        {
        }

        public CodeItem(string code)
        {
            Code = code;
        }

        [XmlText]
        public string Code { get; set; }
    }

    /// <summary>
    /// TemplatesValidator keeps a set only when its UnitSystems contains the current unit system
    /// and then applies the same test to each of its groups; DesignCodes is not consulted there.
    /// </summary>
    public sealed class TemplateParameterGroupSetDefinition : ISpecificEntity
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public UnitSystemSpecs UnitSystems { get; set; } = UnitSystemSpecs.All;

        [XmlAttribute]
        public DesignCodeSpecs DesignCodes { get; set; } = DesignCodeSpecs.All;

        [XmlElement("ParameterGroup")]
        public List<TemplateParameterGroupDefinition> ParameterGroups { get; set; } = new List<TemplateParameterGroupDefinition>();
    }

    public sealed class TemplateParameterGroupDefinition : ISpecificEntity
    {
        [XmlAttribute]
        public string Header { get; set; }

        [XmlAttribute]
        public UnitSystemSpecs UnitSystems { get; set; } = UnitSystemSpecs.All;

        [XmlAttribute]
        public DesignCodeSpecs DesignCodes { get; set; } = DesignCodeSpecs.All;

        [XmlElement("Parameter")]
        public List<TemplateParameterDefinition> Parameters { get; set; } = new List<TemplateParameterDefinition>();
    }

    public sealed class TemplateParameterDefinition
    {
        /// <summary>
        /// The script variable that holds the parameter value.
        /// </summary>
        [XmlAttribute]
        public string Key { get; set; }

        [XmlAttribute]
        public string Text { get; set; }

        [XmlAttribute]
        public TemplateParameterType Type { get; set; }

        [XmlAttribute]
        public UnitType Unit { get; set; }

        [XmlAttribute]
        public string IsReadOnlyExpression { get; set; }

        /// <summary>
        /// "#n expression": the value of a read-only parameter, applied in order n.
        /// </summary>
        [XmlAttribute]
        public string OverridingExpression { get; set; }

        /// <summary>
        /// Each Value element carries its own specs, so a parameter can list several values for
        /// different unit systems or design codes; the element text becomes Value.
        /// </summary>
        [XmlElement("Value")]
        public List<TemplateParameterValueDefinition> Values { get; set; } = new List<TemplateParameterValueDefinition>();

        /// <summary>
        /// Option sets work like values: each carries its own specs and holds repeated Option
        /// elements.
        /// </summary>
        [XmlElement("SelectOptions")]
        public List<TemplateSelectOptionsSet> SelectOptions { get; set; } = new List<TemplateSelectOptionsSet>();

        /// <summary>
        /// Read from LowerRangeValidator and UpperRangeValidator elements holding script text; when
        /// an element is absent, Code stays null inside the empty CodeItem.
        /// </summary>
        public CodeItem LowerRangeValidator { get; set; } = new CodeItem();

        public CodeItem UpperRangeValidator { get; set; } = new CodeItem();

        /// <summary>
        /// Repeated Validator elements, each pairing the condition's script text with the Message
        /// attribute.
        /// </summary>
        [XmlElement("Validator")]
        public List<ValidatorDefinition> Validators { get; set; } = new List<ValidatorDefinition>();
    }

    public sealed class TemplateParameterValueDefinition : ISpecificEntity
    {
        [XmlAttribute]
        public UnitSystemSpecs UnitSystems { get; set; } = UnitSystemSpecs.All;

        [XmlAttribute]
        public DesignCodeSpecs DesignCodes { get; set; } = DesignCodeSpecs.All;

        [XmlText]
        public string Value { get; set; }
    }

    public sealed class TemplateSelectOptionsSet : ISpecificEntity
    {
        [XmlAttribute]
        public UnitSystemSpecs UnitSystems { get; set; } = UnitSystemSpecs.All;

        [XmlAttribute]
        public DesignCodeSpecs DesignCodes { get; set; } = DesignCodeSpecs.All;

        [XmlElement("Option")]
        public List<TemplateSelectOption> Options { get; set; } = new List<TemplateSelectOption>();
    }

    public sealed class TemplateSelectOption
    {
        [XmlAttribute]
        public string Value { get; set; }

        [XmlAttribute]
        public string Text { get; set; }
    }

    /// <summary>
    /// A condition the parameter values must meet, with the message shown when they do not.
    /// </summary>
    public sealed class ValidatorDefinition
    {
        [XmlAttribute]
        public string Message { get; set; }

        [XmlText]
        public string Code { get; set; }
    }
}
