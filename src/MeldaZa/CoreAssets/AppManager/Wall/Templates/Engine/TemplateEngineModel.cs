/*
 * Turns a stored wall template definition into a runtime model for one unit system, design code
 * and locale. CreateForDefinition is the only way to build an instance. It localizes the group
 * name and display name, then walks group sets, groups and parameters. Group sets and groups whose
 * specs don't match the unit system and design code are dropped. For each parameter it picks the
 * matching value and option set and wraps them in a ParameterRuntime. Last, it flattens the result
 * into a single parameter list for lookup by id.
 */
using System.Collections.Generic;
using System.Linq;
using DesignCodeSupport;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.Runtime;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Storage;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Units;
using UnitSupport;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine
{
    /// <summary>Runtime-ready template instance.</summary>
    public sealed class TemplateEngineModel : NotifyPropertyChangedObjectBase
    {
        /// <summary>
        /// Flat copy of every ParameterRuntime in ParameterGroupSets, in set, group, parameter
        /// order. It is filled once at creation, so the readonly field keeps that one list.
        /// </summary>
        private readonly List<ParameterRuntime> _allParameters = new();
        private readonly WallTemplateDefinition _definition;
        private readonly List<ParameterRuntimeGroupSet> _parameterGroupSets = new();
        private string _templateGroupName;
        private string _name;
        private readonly UnitSystem _unitSystem;
        private readonly DesignCode _designCode;
        private string _languageCode;

        /// <summary>
        /// Private so that instances come only from CreateForDefinition, which also sets Name and
        /// LanguageCode and fills both parameter lists.
        /// </summary>
        private TemplateEngineModel(WallTemplateDefinition definition, UnitSystem unitSystem, DesignCode designCode, string groupName)
        {
            _definition = definition;
            _unitSystem = unitSystem;
            _designCode = designCode;
            TemplateGroupName = groupName;
        }

        public WallTemplateDefinition Definition => _definition;

        public string TemplateGroupName
        {
            get => _templateGroupName;
            set => _templateGroupName = value;
        }

        public string Name
        {
            get => _name;
            set => _name = value;
        }

        public UnitSystem UnitSystem => _unitSystem;

        public DesignCode DesignCode => _designCode;

        public string LanguageCode
        {
            get => _languageCode;
            set => _languageCode = value;
        }

        /// <summary>Flat list of all parameters (for loads / lookup by parameter id).</summary>
        public IReadOnlyList<ParameterRuntime> AllParameters => _allParameters;

        /// <summary>
        /// Exposes the live list. Sets added to it later are not copied into AllParameters, which
        /// is only built at creation.
        /// </summary>
        public List<ParameterRuntimeGroupSet> ParameterGroupSets => _parameterGroupSets;

        /// <summary>
        /// When group is null, TemplateGroupName is null. The same locale, "en-US" unless given,
        /// localizes every string in the model and is stored as LanguageCode.
        /// </summary>
        public static TemplateEngineModel CreateForDefinition(WallTemplateDefinition definition, TemplatesGroup group, Units.UnitSystem unitSystem,
                                                   DesignCode designCode, string locale = "en-US")
        {
            var r = definition;
            var model = new TemplateEngineModel(
                definition,
                unitSystem,
                designCode,
                group != null ? LocalizationService.GetLocalizedValue(group.Name, locale) : null)
            {
                Name = LocalizationService.GetLocalizedValue(definition.DisplayName, locale),
                LanguageCode = locale
            };
            // This must run before the next line, because AllParameters is flattened from
            // ParameterGroupSets. In the other order it would stay empty.
            model.ParameterGroupSets.AddRange(GetParameterGroupSetRuntimes(r.ParameterGroupSets, unitSystem, designCode, locale));
            model._allParameters.AddRange(model.ParameterGroupSets.SelectMany(gs => gs.ParameterGroups.SelectMany(g => g.Parameters)));
            return model;
        }

        private static List<ParameterRuntimeGroupSet> GetParameterGroupSetRuntimes(IList<TemplateParameterGroupSetDefinition> parameterGroupSets, UnitSystem unitSystem,
                                                                                   DesignCode designCode, string locale)
        {
            List<ParameterRuntimeGroupSet> runtimes = new();
            // A group set that fails MatchesSpecs is skipped whole, so none of its groups or
            // parameters reach the model.
            foreach (var parameterGroupSet in parameterGroupSets.Where(a => DesignCodeExtensions.MatchesSpecs(a, unitSystem, designCode)))
            {
                var groupSetRuntime = new ParameterRuntimeGroupSet()
                {
                    Name = LocalizationService.GetLocalizedValue(parameterGroupSet.Name, locale)
                };
                groupSetRuntime.ParameterGroups.AddRange(GetParameterGroupRuntimes(parameterGroupSet.ParameterGroups, unitSystem, designCode, locale)); 
                runtimes.Add(groupSetRuntime);
            }
            return runtimes;
        }

        private static List<ParameterRuntimeGroup> GetParameterGroupRuntimes(IList<TemplateParameterGroupDefinition> parameterGroups, UnitSystem unitSystem,
                                                                             DesignCode designCode, string locale)
        {
            List<ParameterRuntimeGroup> runtimes = new();
            // Groups get the same spec filter. Parameters inside a kept group are not filtered
            // themselves; only their value and select options are chosen per spec below.
            foreach (var parameterGroup in parameterGroups.Where(a => DesignCodeExtensions.MatchesSpecs(a, unitSystem, designCode)))
            {
                var groupRuntime = new ParameterRuntimeGroup();
                groupRuntime.Name = LocalizationService.GetLocalizedValue(parameterGroup.Header, locale);
                // The group is added before its parameters are filled. The list holds the same
                // object, so parameters added below still show up in the returned runtimes.
                runtimes.Add(groupRuntime);

                foreach (TemplateParameterDefinition p in parameterGroup.Parameters)
                {
                    // Of the parameter's values, the first one whose specs fit this unit system
                    // and design code is used.
                    TemplateParameterValueDefinition value = DesignCodeExtensions.FirstForSpecs<TemplateParameterValueDefinition>(p.Values, unitSystem, designCode);
                    var parameterText = LocalizationService.GetLocalizedValue(p.Text, locale);
                    // Unit details come from the model's unit system together with the parameter's
                    // own unit. The same parameter can therefore show different units per unit
                    // system.
                    UnitParameterInfo unitInfo = UnitParameterInfoProvider.GetInfo(unitSystem, p.Unit);
                    TemplateSelectOptionsSet templateSelectOptionsSet = DesignCodeExtensions.FirstForSpecs<TemplateSelectOptionsSet>(p.SelectOptions, unitSystem, designCode);
                    // When the option set lookup yields null, the ?. operator passes null options
                    // instead of throwing.
                    var parameter = new ParameterRuntime(p, value, parameterText, templateSelectOptionsSet?.Options, unitInfo);
                    groupRuntime.Parameters.Add(parameter);
                }
            }
            return runtimes;
        }
    }
}
