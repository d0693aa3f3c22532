/*
 * Builds the editing model for one template engine. It wraps the engine model's group sets,
 * flattens their parameters into a list and a key lookup, and subscribes to each parameter's
 * change report. An edited value is written to the engine, read-only conditions are re-evaluated,
 * and override expressions are resolved into the read-only parameters, all before outside
 * listeners are told. A flag suppresses reports while values are being applied here, which stops
 * refreshes from re-entering. Groups are also numbered as zones and coloured to match the plates
 * passed in.
 */
using System;
using System.Collections.Generic;
using MeldaZa.CoreAssets.Wall.Core.ViewModels.Templates.Parameters;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine;
using MeldaZa.CoreAssets.AppManager.Wall.Templates;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.Runtime;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using ZoneInfo = MeldaZa.CoreAssets.Wall.Core.Rendering.Core.ZoneInfo;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.DTO;
using DataPart = MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Plate;
using DesignCodeSupport;
using Logging2;
using Palettes;
using TemplateParsing;


namespace MeldaZa.CoreAssets.Wall.Core.ViewModels.Templates
{
    public sealed class TemplateRuntimeViewModel : NotifyPropertyChangedObjectBase
    {
        public static int NumberZero { get; } = 0;

        /// <summary>
        /// The number 1.
        /// </summary>
        public static int NumberOne { get; } = 1;

        /// <summary>
        /// The number 2.
        /// </summary>
        public static int NumberTwo { get; } = 2;

        /// <summary>
        /// While this is false, parameter change reports are ignored. It is cleared during
        /// refreshes and restored in finally blocks.
        /// </summary>
        private bool raiseOnParameterValueChanged = true;
        private readonly TemplateEngine engine;
        private readonly Dictionary<string, TemplateParameterViewModelBase> allParametersCache = new Dictionary<string, TemplateParameterViewModelBase>();
        
        public event EventHandler<TemplateParameterValueChangedEventArgs> ParameterValueChanged;
        private int selectedTabIndex;

        /// <summary>
        /// The group sets must exist before Setup runs, because Setup flattens them and numbers
        /// their groups. A null engine throws ArgumentNullException.
        /// </summary>
        public TemplateRuntimeViewModel(TemplateEngine engine)
            : base()
        {

            this.engine = engine ?? throw new ArgumentNullException(nameof(engine));
            Model = engine.Model;
            GroupSets.AddRange(Model.ParameterGroupSets.Select(item => new TemplateParameterGroupSetViewModel(engine, item)));
            Tab1Image = LocalizationService.GetImageFromSvg(Model.Definition, TemplateFileType.Tab1);
            Tab2Image = LocalizationService.GetImageFromSvg(Model.Definition, TemplateFileType.Tab2);
            SelectorImage = LocalizationService.GetImageFromSvg(Model.Definition, TemplateFileType.Selector);

            Setup();
        }

        /// <summary>
        /// Filled in group set, group and parameter order, which is also the order OverrideValues
        /// writes editable values to the engine.
        /// </summary>
        public List<TemplateParameterViewModelBase> AllParameters { get; } = new List<TemplateParameterViewModelBase>();

        public CustomObservableCollection<TemplateParameterGroupSetViewModel> GroupSets { get; } = new CustomObservableCollection<TemplateParameterGroupSetViewModel>();

        public int SelectedTabIndex
        {

            get
            {
                return this.selectedTabIndex;
            }
            set
            {
                SetProperty(ref this.selectedTabIndex, value, nameof(SelectedTabIndex));
            }
        }

        /// <summary>
        /// For example, group name " Walls " and name "Panel" give "Walls: Panel", while a blank
        /// group name gives just "Panel".
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Model.TemplateGroupName))
                {
                    return Model.Name;
                }

                return $"{Model.TemplateGroupName.Trim()}: {Model.Name}";
            }
        }

        public System.Windows.Media.ImageSource Tab1Image { get; }

        public System.Windows.Media.ImageSource Tab2Image { get; }

        public System.Windows.Media.ImageSource SelectorImage { get; }

        public TemplateEngineModel Model { get; }

        public void RefreshParameterRelatedOptions()
        {
            // Values applied by OverrideValues are then not handled as user edits. The finally
            // block re-enables reports even if evaluation throws.
            this.raiseOnParameterValueChanged = false;

            try
            {
                UpdateIsReadOnly();
                OverrideValues();
            }
            finally
            {
                this.raiseOnParameterValueChanged = true;
            }
        }

        protected void OnParameterValueChanged(TemplateParameterValueChangedEventArgs e)
        {
            // Reports arriving while a refresh or another report is being handled are dropped
            // instead of being processed recursively.
            if (!this.raiseOnParameterValueChanged)
            {
                return;
            }

            try
            {
                this.raiseOnParameterValueChanged = false;

                // The engine gets the new value first, so read-only conditions and override
                // expressions are evaluated against it. Listeners run last and see the refreshed
                // state.
                this.engine.SetParameterValue(e.Parameter.Definition.Key, e.Value);
                UpdateIsReadOnly();
                OverrideValues();
                ParameterValueChanged?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown, and the finally block still restores the flag.
                LogService.LogError2(ex);
                throw;
            }
            finally
            {
                this.raiseOnParameterValueChanged = true;
            }
        }

        public void ClearColoredZones()
        {
            foreach (var gr in GroupSets.SelectMany(g => g.Groups).ToList())
            {
                gr.ShowColoredZoneIndicator = false;
            }
        }

        public IList<ZoneInfo> RefreshColoredZones(IList<DataPart> zones)
        {


            ClearColoredZones();

            var allGroup = GroupSets.SelectMany(g => g.Groups).ToList();
            // Each plate's zone id is taken once, in ascending order: plates with ids 5, 2, 2 and
            // 3 give 2, 3, 5.
            var zoneIds = zones
                .Select(item => item.Assignments.PlateId)
                .Distinct()
                .OrderBy(z => z)
                .ToList();

            var colorIndex = 0;
            // The colour index advances only when a zone matches a group, so indices stay dense.
            // With groups numbered 1 to 4 and zones 2, 3, 5, groups 2 and 3 get indices 0 and 1,
            // and zone 5 is skipped. A zone with no palette colour at the current index is skipped
            // without advancing.
            foreach (int zoneId in zoneIds)
            {
                var color = ColorPalettes.GetStrongMediaColor(colorIndex);
                if (color != null)
                {
                    var group = allGroup.FirstOrDefault(gr => gr.ZoneId == zoneId);
                    if (group != null)
                    {
                        group.ShowColoredZoneIndicator = true;
                        group.ZoneColor = color.Value;
                        group.ColorIndex = colorIndex;

                        colorIndex++;
                    }
                }
            }

            // Visibility is refreshed after colouring, so collapsed groups can copy the colour of
            // the group they follow.
            RefreshGroups(allGroup);


            // Only coloured groups are returned, with the media colour converted to
            // System.Drawing. The shape colour falls back to transparent when the soft palette has
            // no colour for the index.
            return allGroup.Where(gr => gr.ShowColoredZoneIndicator).Select(gr => new ZoneInfo()
            {
                GroupColor = System.Drawing.Color.FromArgb(gr.ZoneColor.A, gr.ZoneColor.R, gr.ZoneColor.G, gr.ZoneColor.B),
                Id = gr.ZoneId,
                ColorIndex = gr.ColorIndex,
                ShapeColor = (ColorPalettes.GetSoftColor(gr.ColorIndex) ?? System.Drawing.Color.Transparent),
            }).ToList();
        }

        public void UpdateParameterNames(IList<TemplateParameterName> parameterNames)
        {
            foreach (var pn in parameterNames)
            {
                var viewModel = FindParameter(pn.Key);
                if (viewModel != null)
                {
                    viewModel.Name = pn.EvaluatedName;
                }
            }
        }

        /// <summary>
        /// Keys without a view model still go to the engine as given. A value that parses for the
        /// parameter's type is applied to the view model and written to the engine in typed form. A
        /// value that does not parse goes to the engine unchanged and leaves the view model as it
        /// was. A refresh follows so read-only states and overrides reflect the loaded values.
        /// </summary>
        public void LoadParameterValues(IList<TemplatePassedParameter> parameterValues)
        {

            foreach (var pv in parameterValues)
            {
                var viewModel = FindParameter(pv.Key);
                if (viewModel == null)
                {
                    this.engine.SetParameterValue(pv.Key, pv.Value);
                    continue;
                }

                if (TemplateValueParser.TryParseParameterValue(viewModel.ParameterType, pv.Value, out ParameterValue value))
                {
                    viewModel.ApplyValue(value.ToValue(viewModel.ParameterType));
                    this.engine.SetParameterValue(pv.Key, value.ToValue(viewModel.ParameterType));
                }
                else
                {
                    this.engine.SetParameterValue(pv.Key, pv.Value);
                }
            }

            RefreshParameterRelatedOptions();
        }

        private void Parameter_ParameterValueChanged(object sender, TemplateParameterValueChangedEventArgs e)
        {
            OnParameterValueChanged(e);
        }

        private void RefreshGroups(IList<TemplateParameterGroupViewModel> groups)
        {
            foreach (var templateParameterGroup in groups)
            {
                // All returns true for a group with no parameters, so an empty group is collapsed
                // too.
                if (templateParameterGroup.Parameters.All(item => item.IsReadOnly))
                {
                    templateParameterGroup.Visibility = System.Windows.Visibility.Collapsed;
                    // A collapsed group takes the colour of a group holding a parameter whose key
                    // equals the OverridingExpression of one of its own parameters.
                    var grp = groups.FirstOrDefault(item => item.Parameters.Any(p => templateParameterGroup.Parameters.Any(p2 => p2.Parameter.Definition.OverridingExpression == p.Parameter.Definition.Key)));
                    if (grp != null)
                    {
                        templateParameterGroup.ColorIndex = grp.ColorIndex;
                        templateParameterGroup.ZoneColor = grp.ZoneColor;
                    }

                }
                else
                {
                    templateParameterGroup.Visibility = System.Windows.Visibility.Visible;
                }

            }
        }

        private void OverrideValues()
        {
            // Every editable parameter's current value is written to the engine first, so override
            // expressions resolve against current inputs.
            foreach (var parameter in AllParameters)
            {
                if (!parameter.IsReadOnly)
                {
                    this.engine.SetParameterValue(parameter.Parameter.Definition.Key, parameter.GetValue());
                }
            }

            // Each override result is written to the engine at once, so a later parameter in
            // ParameterOverrideOrder can refer to an earlier one. OrderBy is stable, so ties keep
            // the AllParameters order.
            foreach (var parameter in AllParameters.OrderBy(item => item.Parameter.ParameterOverrideOrder))
            {
                if (!parameter.IsReadOnly)
                {
                    continue;
                }

                var parameterDefinition = parameter.Parameter;
                if (string.IsNullOrWhiteSpace(parameterDefinition.ParameterOverrideExpression))
                {
                    continue;
                }

                var str = this.engine.ResolveExpression(parameterDefinition.ParameterOverrideExpression);

                // If the resolved text does not parse for the definition's type, the parameter
                // keeps its previous value and the engine is not updated.
                if (TemplateValueParser.TryParseParameterValue(parameterDefinition.Definition.Type, str, out ParameterValue parsedValue))
                {
                    object value = parsedValue.ToValue(parameterDefinition.Definition.Type);
                    parameter.ApplyValue(value);
                    this.engine.SetParameterValue(parameter.Parameter.Definition.Key, value);
                }
            }

        }

        private void UpdateIsReadOnly()
        {
            foreach (var parameter in AllParameters)
            {
                var parameterDefinition = parameter.Parameter;


                // A blank IsReadOnlyExpression makes the parameter editable without evaluating
                // anything; otherwise the engine's condition result decides.
                parameter.IsReadOnly = !string.IsNullOrWhiteSpace(parameterDefinition.Definition.IsReadOnlyExpression) && this.engine.EvaluateCondition(parameterDefinition.Definition.IsReadOnlyExpression);
            }
        }

        private TemplateParameterViewModelBase FindParameter(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return null;
            }

            // Keys are trimmed to match the cache, so " width " finds "width". Callers treat a
            // null result as an unknown key.
            key = key.Trim();
            return allParametersCache.GetValue(key);
        }

        private void Setup()
        {
            AllParameters.AddRange(GroupSets.SelectMany(item => item.Groups).SelectMany(g => g.Parameters));
            allParametersCache.addOrUpdateInDictionary(AllParameters, item => item.Parameter.Definition.Key?.Trim());
            foreach (var parameter in AllParameters)
            {
                parameter.ParameterValueChanged += Parameter_ParameterValueChanged;
            }

            // Groups across all sets are numbered from 1 in order, so two sets of two and three
            // groups give ZoneIds 1 to 5. RefreshColoredZones matches plate ids against these
            // numbers.
            var groupIndexZone = 1;
            foreach (var parameterGroup in GroupSets.SelectMany(g => g.Groups))
            {
                parameterGroup.ZoneId = groupIndexZone++;
            }
        }
    }
}
