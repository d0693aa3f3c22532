/*
 * Keeps one dictionary per definition kind of the wall model, keyed by trimmed label, or by
 * trimmed Case for load cases, so a definition can be looked up directly by key. Each Rebuild
 * method clears one dictionary and refills it from the matching WallModel collection, and
 * RebuildAllLookups runs all eleven. The dictionaries are never refreshed on their own. After a
 * definition list in the model changes, the matching Rebuild method must run before the Find
 * methods see the change. Find methods trim their argument the same way as the stored keys and
 * return null for null, empty or whitespace input.
 */
namespace MeldaZa.Products.Wall.Model
{
    using System;
    using System.Collections.Generic;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using MeldaZa.Products.Wall.Model.Entities.Definitions;

    internal sealed class DefinitionsCache
    {
        /// <summary>
        /// Source of every definition list; the collections are read only during Rebuild calls, not
        /// during Find calls.
        /// </summary>
        private readonly WallModel model;

        /// <summary>
        /// Load cases are keyed by their Case value rather than a Label; every other dictionary
        /// below is keyed by the trimmed Label.
        /// </summary>
        private readonly Dictionary<string, LoadCaseDefinitionModel> loadCaseDefinitionsByCase = new();
        private readonly Dictionary<string, PlateDefinitionModel> plateDefinitionsByLabel = new();
        private readonly Dictionary<string, ConcreteDefinitionModel> concreteDefinitionsByLabel = new();
        private readonly Dictionary<string, ReinforcementDefinitionModel> reinforcementDefinitionsByLabel = new();
        private readonly Dictionary<string, StiffenerDesignCriteriaDefinitionModel> stiffenerDesignCriteriaDefinitionsByLabel = new();
        private readonly Dictionary<string, StiffenerCrackingCoefficientDefinitionModel> stiffenerCrackingCoefficientDefinitionsByLabel = new();
        private readonly Dictionary<string, PlateDesignCriteriaDefinitionModel> plateDesignCriteriaDefinitionsByLabel = new();
        private readonly Dictionary<string, PlateCrackingCoefficientDefinitionModel> plateCrackingCoefficientDefinitionsByLabel = new();
        private readonly Dictionary<string, SupportDefinitionModel> supportDefinitionsByLabel = new();
        private readonly Dictionary<string, SpringDefinitionModel> springDefinitionsByLabel = new();
        private readonly Dictionary<string, StiffenerDefinitionModel> stiffenerDefinitionsByLabel = new();

        /// <summary>
        /// No lookup is built here, so every dictionary stays empty, and every Find misses, until
        /// RebuildAllLookups or the individual Rebuild methods run.
        /// </summary>
        public DefinitionsCache(WallModel model)
        {
            this.model = model;
        }

        public void RebuildLoadCaseLookup()
        {
            // Clearing first ensures that definitions removed from the model since the last
            // rebuild also disappear from the lookup.
            this.loadCaseDefinitionsByCase.Clear();
            // The key is the trimmed Case, so a case stored as " D " is found by FindLoadCase("D")
            // as well as by FindLoadCase(" D ").
            this.loadCaseDefinitionsByCase.AddByKey(this.model.LoadCaseDefinitions, f => NormalizeKey(f.Case));
        }

        public void RebuildPlateLookup()
        {
            this.plateDefinitionsByLabel.Clear();
            this.plateDefinitionsByLabel.AddByKey(this.model.PlateDefinitions, f => NormalizeKey(f.Label));
        }

        public void RebuildConcreteLookup()
        {
            this.concreteDefinitionsByLabel.Clear();
            this.concreteDefinitionsByLabel.AddByKey(this.model.ConcreteDefinitions, f => NormalizeKey(f.Label));
        }

        public void RebuildReinforcementLookup()
        {
            this.reinforcementDefinitionsByLabel.Clear();
            this.reinforcementDefinitionsByLabel.AddByKey(this.model.ReinforcementDefinitions, f => NormalizeKey(f.Label));
        }

        public void RebuildStiffenerDesignCriteriaLookup()
        {
            this.stiffenerDesignCriteriaDefinitionsByLabel.Clear();
            this.stiffenerDesignCriteriaDefinitionsByLabel.AddByKey(this.model.StiffenerDesignCriteriaDefinitions, f => NormalizeKey(f.Label));
        }

        public void RebuildStiffenerCrackingLookup()
        {
            this.stiffenerCrackingCoefficientDefinitionsByLabel.Clear();
            this.stiffenerCrackingCoefficientDefinitionsByLabel.AddByKey(this.model.StiffenerCrackingCoefficientDefinitions, f => NormalizeKey(f.Label));
        }

        public void RebuildPlateDesignCriteriaLookup()
        {
            this.plateDesignCriteriaDefinitionsByLabel.Clear();
            this.plateDesignCriteriaDefinitionsByLabel.AddByKey(this.model.PlateDesignCriteriaDefinitions, f => NormalizeKey(f.Label));
        }

        public void RebuildPlateCrackingLookup()
        {
            this.plateCrackingCoefficientDefinitionsByLabel.Clear();
            this.plateCrackingCoefficientDefinitionsByLabel.AddByKey(this.model.PlateCrackingCoefficientDefinitions, f => NormalizeKey(f.Label));
        }

        public void RebuildSpringLookup()
        {
            this.springDefinitionsByLabel.Clear();
            this.springDefinitionsByLabel.AddByKey(this.model.SpringDefinitions, f => NormalizeKey(f.Label));
        }

        public void RebuildSupportLookup()
        {
            this.supportDefinitionsByLabel.Clear();
            this.supportDefinitionsByLabel.AddByKey(this.model.SupportDefinitions, f => NormalizeKey(f.Label));
        }

        public void RebuildStiffenerLookup()
        {
            this.stiffenerDefinitionsByLabel.Clear();
            this.stiffenerDefinitionsByLabel.AddByKey(this.model.StiffenerDefinitions, f => NormalizeKey(f.Label));
        }

        /// <summary>
        /// Calls each of the eleven Rebuild methods in turn; the order does not matter because each
        /// one touches only its own dictionary.
        /// </summary>
        public void RebuildAllLookups()
        {
            this.RebuildLoadCaseLookup();
            this.RebuildPlateLookup();
            this.RebuildConcreteLookup();
            this.RebuildReinforcementLookup();
            this.RebuildStiffenerDesignCriteriaLookup();
            this.RebuildStiffenerCrackingLookup();
            this.RebuildPlateDesignCriteriaLookup();
            this.RebuildPlateCrackingLookup();
            this.RebuildSpringLookup();
            this.RebuildSupportLookup();
            this.RebuildStiffenerLookup();
        }

        /// <summary>
        /// Despite the parameter name, the argument is trimmed again here, so callers may pass
        /// untrimmed values.
        /// </summary>
        public LoadCaseDefinitionModel? FindLoadCase(string normalizedLoadCaseCase)
        {
            // Whitespace-only input is rejected before trimming, since trimming it would leave an
            // empty key.
            return string.IsNullOrWhiteSpace(normalizedLoadCaseCase)
                ? null
                : this.loadCaseDefinitionsByCase.GetValue(NormalizeKey(normalizedLoadCaseCase));
        }

        /// <summary>
        /// Same pattern as FindLoadCase: null or blank labels give null, and any other label is
        /// trimmed and looked up in the plate dictionary.
        /// </summary>
        public PlateDefinitionModel? FindPlate(string normalizedLabel)
        {
            return string.IsNullOrWhiteSpace(normalizedLabel)
                ? null
                : this.plateDefinitionsByLabel.GetValue(NormalizeKey(normalizedLabel));
        }

        public ConcreteDefinitionModel? FindConcrete(string normalizedLabel)
        {
            return string.IsNullOrWhiteSpace(normalizedLabel)
                ? null
                : this.concreteDefinitionsByLabel.GetValue(NormalizeKey(normalizedLabel));
        }

        public ReinforcementDefinitionModel? FindReinforcement(string normalizedLabel)
        {
            return string.IsNullOrWhiteSpace(normalizedLabel)
                ? null
                : this.reinforcementDefinitionsByLabel.GetValue(NormalizeKey(normalizedLabel));
        }

        public StiffenerDesignCriteriaDefinitionModel? FindStiffenerDesignCriteria(string normalizedLabel)
        {
            return string.IsNullOrWhiteSpace(normalizedLabel)
                ? null
                : this.stiffenerDesignCriteriaDefinitionsByLabel.GetValue(NormalizeKey(normalizedLabel));
        }

        public StiffenerCrackingCoefficientDefinitionModel? FindStiffenerCrackingCoefficient(string normalizedLabel)
        {
            return string.IsNullOrWhiteSpace(normalizedLabel)
                ? null
                : this.stiffenerCrackingCoefficientDefinitionsByLabel.GetValue(NormalizeKey(normalizedLabel));
        }

        public PlateDesignCriteriaDefinitionModel? FindPlateDesignCriteria(string normalizedLabel)
        {
            return string.IsNullOrWhiteSpace(normalizedLabel)
                ? null
                : this.plateDesignCriteriaDefinitionsByLabel.GetValue(NormalizeKey(normalizedLabel));
        }

        public PlateCrackingCoefficientDefinitionModel? FindPlateCrackingCoefficient(string normalizedLabel)
        {
            return string.IsNullOrWhiteSpace(normalizedLabel)
                ? null
                : this.plateCrackingCoefficientDefinitionsByLabel.GetValue(NormalizeKey(normalizedLabel));
        }

        public SupportDefinitionModel? FindSupport(string normalizedLabel)
        {
            return string.IsNullOrWhiteSpace(normalizedLabel)
                ? null
                : this.supportDefinitionsByLabel.GetValue(NormalizeKey(normalizedLabel));
        }

        public SpringDefinitionModel? FindSpring(string normalizedLabel)
        {
            return string.IsNullOrWhiteSpace(normalizedLabel)
                ? null
                : this.springDefinitionsByLabel.GetValue(NormalizeKey(normalizedLabel));
        }

        /// <summary>
        /// Adding a new definition kind needs all three parts seen here: a dictionary, a Rebuild
        /// method called from RebuildAllLookups, and a Find method like this one.
        /// </summary>
        public StiffenerDefinitionModel? FindStiffener(string normalizedLabel)
        {
            return string.IsNullOrWhiteSpace(normalizedLabel)
                ? null
                : this.stiffenerDefinitionsByLabel.GetValue(NormalizeKey(normalizedLabel));
        }

        /// <summary>
        /// Normalizes a string key by trimming surrounding white space
        /// </summary>
        private static string? NormalizeKey(string? key)
        {
            // Both stored keys and lookup arguments pass through here, which keeps the two sides
            // consistent; trimming leaves letter case alone and the dictionaries use the default
            // comparer, so "Wall A" and "wall a" stay different keys.
            return key?.Trim();
        }
    }
}
