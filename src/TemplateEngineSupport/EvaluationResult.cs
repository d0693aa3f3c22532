/*
 * Holds everything one template evaluation produces, gathered into separate lists by kind. These
 * kinds are geometry (plates, nodes, stiffeners, grid lines), definitions for plates, stiffeners,
 * materials, cracking coefficients, design criteria, load cases, supports and springs, colored
 * zones, and the error and debug messages. Each list is created with the object and never
 * replaced. Callers fill and read results by working on the lists the properties return.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.DTO;
using TemplateResults;

namespace TemplateEngineSupport
{
    /// <summary>
    /// Internal and sealed, so it is only used within this assembly as a plain result container.
    /// </summary>
    internal sealed class EvaluationResult
    {
        /// <summary>
        /// Every field is readonly and starts as an empty list. Consumers can therefore read a list
        /// without null checks even when evaluation added nothing to it.
        /// </summary>
        private readonly List<Plate> _plates = new List<Plate>();
        private readonly List<Node> _nodes = new List<Node>();
        private readonly List<LinearObject> _stiffeners = new List<LinearObject>();
        private readonly List<GridLine> _gridLines = new List<GridLine>();
        private readonly List<PlateDefinition> _plateDefinitions = new List<PlateDefinition>();
        private readonly List<StiffenerDefinition> _stiffenerDefinitions = new List<StiffenerDefinition>();
        private readonly List<LoadCaseDefinition> _loadCases = new List<LoadCaseDefinition>();
        private readonly List<ConcreteDefinition> _concreteDefinitions = new List<ConcreteDefinition>();
        private readonly List<ReinforcementDefinition> _reinforcementDefinitions = new List<ReinforcementDefinition>();
        private readonly List<PlateCrackingCoefficientDefinition> _plateCrackingCoefficientDefinitions = new List<PlateCrackingCoefficientDefinition>();
        private readonly List<PlateDesignCriteriaDefinition> _plateDesignCriteriaDefinitions = new List<PlateDesignCriteriaDefinition>();
        private readonly List<StiffenerCrackingCoefficientDefinition> _stiffenerCrackingCoefficientDefinitions = new List<StiffenerCrackingCoefficientDefinition>();
        private readonly List<StiffenerDesignCriteriaDefinition> _stiffenerDesignCriteriaDefinitions = new List<StiffenerDesignCriteriaDefinition>();
        private readonly List<SupportDefinition> _supports = new List<SupportDefinition>();
        private readonly List<SpringDefinition> _springs = new List<SpringDefinition>();
        /// <summary>
        /// Colored zones use the Plate type but are kept apart from _plates, so a zone is not
        /// counted as a structural plate.
        /// </summary>
        private readonly List<Plate> _coloredZones = new List<Plate>();
        /// <summary>
        /// Errors and debug messages share the TemplateMessage type and differ only by the list
        /// they are added to.
        /// </summary>
        private readonly List<TemplateMessage> _errors = new List<TemplateMessage>();
        private readonly List<TemplateMessage> _debugMessages = new List<TemplateMessage>();
        /// <summary>
        /// A single settings object made up front for grid label layout. Callers change its members
        /// rather than replacing it.
        /// </summary>
        private readonly LabelLayoutSettings _gridSettings = new LabelLayoutSettings();

        /// <summary>
        /// Each property returns the field's own list, not a copy. Adding to Plates changes this
        /// result, and two reads return the same instance.
        /// </summary>
        public List<Plate> Plates => _plates;
        public List<Node> Nodes => _nodes;
        public List<LinearObject> Stiffeners => _stiffeners;
        public List<GridLine> GridLines => _gridLines;

        public List<PlateDefinition> PlateDefinitions => _plateDefinitions;
        public List<StiffenerDefinition> StiffenerDefinitions => _stiffenerDefinitions;
        public List<LoadCaseDefinition> LoadCases => _loadCases;
        public List<ConcreteDefinition> ConcreteDefinitions => _concreteDefinitions;
        public List<ReinforcementDefinition> ReinforcementDefinitions => _reinforcementDefinitions;
        public List<PlateCrackingCoefficientDefinition> PlateCrackingCoefficientDefinitions => _plateCrackingCoefficientDefinitions;
        public List<PlateDesignCriteriaDefinition> PlateDesignCriteriaDefinitions => _plateDesignCriteriaDefinitions;
        public List<StiffenerCrackingCoefficientDefinition> StiffenerCrackingCoefficientDefinitions => _stiffenerCrackingCoefficientDefinitions;
        public List<StiffenerDesignCriteriaDefinition> StiffenerDesignCriteriaDefinitions => _stiffenerDesignCriteriaDefinitions;
        public List<SupportDefinition> Supports => _supports;
        public List<SpringDefinition> Springs => _springs;

        public List<Plate> ColoredZones => _coloredZones;

        public List<TemplateMessage> Errors => _errors;
        public List<TemplateMessage> DebugMessages => _debugMessages;

        public LabelLayoutSettings GridSettings => _gridSettings;
    }
}
