/*
 * Builds the view models of the template parameter tabs: a group set makes one view model per
 * runtime group, and each group makes one view model per runtime parameter, chosen by the
 * parameter's definition type. The tree is made in the constructors, in the order the engine's
 * runtime groups and parameters give. Validate walks every parameter of every group of a set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using MeldaZa.CoreAssets.AppManager.Wall.Templates;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.Runtime;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.Wall.Core.ViewModels.Templates.Parameters;

namespace MeldaZa.CoreAssets.Wall.Core.ViewModels.Templates
{
    /// <summary>
    /// A tab of template parameters (a parameter group set).
    /// </summary>
    public sealed class TemplateParameterGroupSetViewModel : NotifyPropertyChangedObjectBase
    {
        private bool isVisible = true;

        public TemplateParameterGroupSetViewModel(TemplateEngine engine, ParameterRuntimeGroupSet groupSet)
        {
            Name = groupSet.Name;
            Groups.AddRange(groupSet.ParameterGroups.Select(g => new TemplateParameterGroupViewModel(engine, g)));
        }

        public string Name { get; }

        public CustomObservableCollection<TemplateParameterGroupViewModel> Groups { get; } = new CustomObservableCollection<TemplateParameterGroupViewModel>();

        public bool IsVisible
        {
            get => isVisible;
            set => SetProperty(ref isVisible, value);
        }

        /// <summary>
        /// True when no parameter of the set holds an error.
        /// </summary>
        public bool Validate()
        {
            // A set with no groups or no parameters has nothing to fail, so it validates as true;
            // the check stops at the first parameter with errors.
            return Groups.SelectMany(g => g.Parameters).All(p => !p.HasErrors);
        }
    }

    /// <summary>
    /// A group of template parameters; a group can stand for a zone of the model, shown in a
    /// colour.
    /// </summary>
    public sealed class TemplateParameterGroupViewModel : NotifyPropertyChangedObjectBase
    {
        /// <summary>
        /// The zone properties are plain stored values; nothing here ties ZoneId, ColorIndex and
        /// ZoneColor to each other.
        /// </summary>
        private bool showColoredZoneIndicator;
        private Color zoneColor;
        private int colorIndex;
        private int zoneId;
        /// <summary>
        /// Starts visible and is independent of the set's IsVisible; neither property sets the
        /// other.
        /// </summary>
        private Visibility visibility = Visibility.Visible;

        public TemplateParameterGroupViewModel(TemplateEngine engine, ParameterRuntimeGroup group)
        {
            Name = group.Name;
            // Parameters is a plain List, so items added later raise no collection change for the
            // view.
            Parameters.AddRange(group.Parameters.Select(p => CreateParameter(p, engine)));
        }

        public string Name { get; }

        public List<TemplateParameterViewModelBase> Parameters { get; } = new List<TemplateParameterViewModelBase>();

        public bool ShowColoredZoneIndicator
        {
            get => showColoredZoneIndicator;
            set => SetProperty(ref showColoredZoneIndicator, value);
        }

        public Color ZoneColor
        {
            get => zoneColor;
            set => SetProperty(ref zoneColor, value);
        }

        public int ColorIndex
        {
            get => colorIndex;
            set => SetProperty(ref colorIndex, value);
        }

        public int ZoneId
        {
            get => zoneId;
            set => SetProperty(ref zoneId, value);
        }

        public Visibility Visibility
        {
            get => visibility;
            set => SetProperty(ref visibility, value);
        }

        private static TemplateParameterViewModelBase CreateParameter(ParameterRuntime parameter, TemplateEngine engine)
        {
            // Each call makes a new view model, which reads the parameter's effective value in its
            // constructor, as IntegerParameterViewModel does.
            switch (parameter.Definition.Type)
            {
                case TemplateParameterType.Boolean:
                    return new BoolParameterViewModel(parameter, engine);
                case TemplateParameterType.Integer:
                    return new IntegerParameterViewModel(parameter, engine);
                case TemplateParameterType.Double:
                    return new DoubleParameterViewModel(parameter, engine);
                case TemplateParameterType.IntegerList:
                    return new IntegerListTemplateParameterViewModel(parameter, engine);
                case TemplateParameterType.DoubleList:
                    return new DoubleListTemplateParameterViewModel(parameter, engine);
                // List and LoadTypeList share one generic list view model.
                case TemplateParameterType.List:
                case TemplateParameterType.LoadTypeList:
                    return new GenericListTemplateParameterViewModel(parameter, engine);
                default:
                    // An unknown type throws, which stops building the group and with it the whole
                    // group set tab.
                    throw new ArgumentOutOfRangeException(nameof(parameter), parameter.Definition.Type, null);
            }
        }
    }

    /// <summary>
    /// A parameter value handed to a template from outside (key and literal text).
    /// </summary>
    public sealed class TemplatePassedParameter
    {
        /// <summary>
        /// Key and value are stored as given, with no null check and no parsing.
        /// </summary>
        public TemplatePassedParameter(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }

        public string Value { get; }
    }
}
