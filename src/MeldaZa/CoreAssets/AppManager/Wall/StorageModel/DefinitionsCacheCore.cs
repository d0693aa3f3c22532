/*
 * Indexes the definitions held by a WallStorageModel into one dictionary per definition kind, each
 * keyed by a string taken from the definition, so callers can look a definition up by that string
 * instead of scanning the model's collections. The constructor fills every dictionary once from
 * the model through the addOrUpdateInDictionary extension. The properties then hand out the very
 * dictionary objects the fields hold. Nothing reads the model again afterwards, so later changes
 * to the model do not show up here.
 */
using System;
using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    public sealed class DefinitionsCacheCore
    {
        /// <summary>
        /// Every field is readonly, so each dictionary object is created once and never replaced;
        /// only its contents can change.
        /// </summary>
        private readonly Dictionary<string, IPlateDefinition> _plateDefinitions = new Dictionary<string, IPlateDefinition>();
        private readonly Dictionary<string, IConcreteDefinition> _concreteDefinitions = new Dictionary<string, IConcreteDefinition>();
        private readonly Dictionary<string, IReinforcementDefinition> _reinforcementDefinitions = new Dictionary<string, IReinforcementDefinition>();
        private readonly Dictionary<string, IPlateCrackingCoefficientDefinition> _plateCrackingCoefficientDefinitions = new Dictionary<string, IPlateCrackingCoefficientDefinition>();
        private readonly Dictionary<string, IPlateDesignCriteriaDefinition> _plateDesignCriteriaDefinitions = new Dictionary<string, IPlateDesignCriteriaDefinition>();
        /// <summary>
        /// Load cases are the one kind keyed by their Case value; all other kinds use Label.
        /// </summary>
        private readonly Dictionary<string, ILoadCaseDefinition> _loadCases = new Dictionary<string, ILoadCaseDefinition>();
        private readonly Dictionary<string, ISpringDefinition> _springs = new Dictionary<string, ISpringDefinition>();
        private readonly Dictionary<string, ISupportDefinition> _supports = new Dictionary<string, ISupportDefinition>();
        private readonly Dictionary<string, IStiffenerDefinition> _stiffeners = new Dictionary<string, IStiffenerDefinition>();
        private readonly Dictionary<string, IStiffenerCrackingCoefficientDefinition> _stiffenerCrackingCoefficients = new Dictionary<string, IStiffenerCrackingCoefficientDefinition>();
        private readonly Dictionary<string, IStiffenerDesignCriteriaDefinition> _stiffenerDesignCriteria = new Dictionary<string, IStiffenerDesignCriteriaDefinition>();

        /// <summary>
        /// Fills all eleven dictionaries from the given model, passing each of its definition
        /// collections to the extension together with a key selector.
        /// </summary>
        public DefinitionsCacheCore(WallStorageModel model)
        {
            // Checked first, so a null model fails with an ArgumentNullException naming the
            // parameter before any dictionary is filled.
            if (model == null)
                throw new ArgumentNullException("model");

            // The property and the field refer to the same dictionary, so filling through the
            // property fills the field's storage. The lambda chooses the key, here the
            // definition's Label.
            PlateDefinitions.addOrUpdateInDictionary(model.PlateDefinitions, v => v.Label);
            ConcreteDefinitions.addOrUpdateInDictionary(model.ConcreteDefinitions, v => v.Label);
            ReinforcementDefinitions.addOrUpdateInDictionary(model.ReinforcementDefinitions, v => v.Label);
            PlateCrackingCoefficientDefinitions.addOrUpdateInDictionary(model.PlateCrackingCoefficientDefinitions, v => v.Label);
            PlateDesignCriteriaDefinitions.addOrUpdateInDictionary(model.PlateDesignCriteriaDefinitions, v => v.Label);
            LoadCases.addOrUpdateInDictionary(model.LoadCaseDefinitions, v => v.Case);
            Springs.addOrUpdateInDictionary(model.SpringDefinitions, v => v.Label);
            Supports.addOrUpdateInDictionary(model.SupportDefinitions, v => v.Label);
            Stiffeners.addOrUpdateInDictionary(model.StiffenerDefinitions, v => v.Label);
            StiffenerDesignCriteria.addOrUpdateInDictionary(model.StiffenerDesignCriteriaDefinitions, v => v.Label);
            StiffenerCrackingCoefficients.addOrUpdateInDictionary(model.StiffenerCrackingCoefficientDefinitions, v => v.Label);
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so entries a caller adds or removes are
        /// seen by every other user of this cache.
        /// </summary>
        public Dictionary<string, IPlateDefinition> PlateDefinitions => _plateDefinitions;

        public Dictionary<string, IConcreteDefinition> ConcreteDefinitions => _concreteDefinitions;

        public Dictionary<string, IReinforcementDefinition> ReinforcementDefinitions => _reinforcementDefinitions;

        public Dictionary<string, IPlateCrackingCoefficientDefinition> PlateCrackingCoefficientDefinitions => _plateCrackingCoefficientDefinitions;

        public Dictionary<string, IPlateDesignCriteriaDefinition> PlateDesignCriteriaDefinitions => _plateDesignCriteriaDefinitions;

        public Dictionary<string, ILoadCaseDefinition> LoadCases => _loadCases;

        public Dictionary<string, ISpringDefinition> Springs => _springs;

        public Dictionary<string, ISupportDefinition> Supports => _supports;

        public Dictionary<string, IStiffenerDefinition> Stiffeners => _stiffeners;

        public Dictionary<string, IStiffenerCrackingCoefficientDefinition> StiffenerCrackingCoefficients => _stiffenerCrackingCoefficients;

        public Dictionary<string, IStiffenerDesignCriteriaDefinition> StiffenerDesignCriteria => _stiffenerDesignCriteria;
    }
}
