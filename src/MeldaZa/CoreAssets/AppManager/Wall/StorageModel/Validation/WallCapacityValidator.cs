/*
 * Checks a wall storage model against count limits supplied by an IWallLimits instance, using
 * FluentValidation. The constructor registers one rule per limited collection, and each rule pairs
 * a predicate with a message builder. The predicate compares a list's count, or a filtered count,
 * to a limit, and the message builder formats that same limit property into a localized string.
 * Rules run only when Validate is called, and each reads the limits object at that moment. Grid
 * lines are counted per direction, and load combinations are checked as one total across two
 * lists.
 */
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using System;
using System.Linq;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation
{
    public sealed class WallCapacityValidator : AbstractValidator<WallStorageModel>
    {

        #region Private Members

        /// <summary>
        /// Source of every limit, set once in the constructor. Each predicate and its message
        /// builder read the same property, so a failure message quotes the limit that the check
        /// used.
        /// </summary>
        private readonly IWallLimits wallLimits; //Wall Limits

        #endregion

        #region Constructors

        public WallCapacityValidator(IWallLimits limits)
        {
            // Rejecting null here stops every later predicate and message builder from throwing a
            // NullReferenceException during validation.
            wallLimits = limits ?? throw new ArgumentNullException(nameof(limits));

            // Both grid-line rules read the same GridLines list. One counts lines with
            // IsHorizontal false and the other counts lines with it true, and each direction is
            // held to GridLinesPerDirection on its own. Example: with a limit of 10, 8 vertical
            // and 12 horizontal lines fail only the horizontal rule.
            RuleFor(x => x.GridLines).Must(AtMostNofVerticalGridLines).WithMessage(VerticalGridLinesMessage);
            RuleFor(x => x.GridLines).Must(AtMostNofHorizontalGridLines).WithMessage(HorizontalGridLinesMessage);

            RuleFor(x => x.ConcreteDefinitions).Must(AtMostNofConcreteDefinitions).WithMessage(ConcreteDefinitionsMessage);
            RuleFor(x => x.ReinforcementDefinitions).Must(AtMostNofReinforcementDefinitions).WithMessage(ReinforcementDefinitionsMessage);
            RuleFor(x => x.PlateDefinitions).Must(AtMostNofPlateDefinitions).WithMessage(PlateDefinitionsMessage);
            RuleFor(x => x.PlateDesignCriteriaDefinitions).Must(AtMostNofPlateDesignCriteriaDefinitions).WithMessage(PlateDesignCriteriaDefinitionsMessage);
            RuleFor(x => x.PlateCrackingCoefficientDefinitions).Must(AtMostNofPlateCrackingCoefficientDefinitions).WithMessage(PlateCrackingCoefficientDefinitionsMessage);
            RuleFor(x => x.StiffenerDefinitions).Must(AtMostNofStiffenerDefinitions).WithMessage(StiffenerDefinitionsMessage);

            RuleFor(x => x.StiffenerDesignCriteriaDefinitions).Must(AtMostNofStiffenerDesignCriteriaDefinitions).WithMessage(StiffenerDesignCriteriaDefinitionsMessage);
            RuleFor(x => x.StiffenerCrackingCoefficientDefinitions).Must(AtMostNofStiffenerCrackingCoefficientDefinitions).WithMessage(StiffenerCrackingCoefficientDefinitionsMessage);

            RuleFor(x => x.LoadCaseDefinitions).Must(AtMostNofLoadCaseDefinitions).WithMessage(LoadCaseDefinitionsMessage);
            // This rule targets the whole model because its limit spans two lists,
            // ServiceLoadCombinations and UltimateLoadCombinations.
            RuleFor(x => x).Must(AtMostNofLoadCombinations).WithMessage(LoadCombinationsMessage);

            RuleFor(x => x.Nodes).Must(AtMostNofNodes).WithMessage(NodesMessage);
            // The LinearObjects list is counted as stiffeners against TotalNoOfStiffeners.
            RuleFor(x => x.LinearObjects).Must(AtMostNofStiffeners).WithMessage(StiffenersMessage);
            RuleFor(x => x.Plates).Must(AtMostNofPlates).WithMessage(PlatesMessage);
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Counts only the lines whose IsHorizontal matches the flag, so an empty sequence counts
        /// 0. The comparison is inclusive, so a count equal to the limit passes.
        /// </summary>
        private bool AtMostNofGridLines(System.Collections.Generic.IEnumerable<GridLine> gridLines, bool isHorizontal)
        {
            return gridLines.Count(y => y.IsHorizontal == isHorizontal) <= wallLimits.GridLinesPerDirection;
        }

        /// <summary>
        /// Adds the counts of both combination lists and compares the sum inclusively. Example: 30
        /// service plus 25 ultimate passes a limit of 55 and fails a limit of 54.
        /// </summary>
        private bool
            AtMostNofLoadCombinations(WallStorageModel model)
        {
            return model.ServiceLoadCombinations.Count + model.UltimateLoadCombinations.Count <=
                wallLimits.TotalLoadCombinations;
        }

        /// <summary>
        /// Vertical lines are the ones whose IsHorizontal is false.
        /// </summary>
        private bool AtMostNofVerticalGridLines(System.Collections.Generic.List<GridLine> gridLines) => AtMostNofGridLines(gridLines, false);

        /// <summary>
        /// FluentValidation calls a message builder only when its paired rule fails. The model
        /// argument is not read; the text only quotes the limit, with its first letter capitalized.
        /// </summary>
        private string VerticalGridLinesMessage(WallStorageModel model) =>
            Strings.StringNoOfVerticalGridLinesShouldBeLessOrEqualToX.Format(wallLimits.GridLinesPerDirection).MakeFirstLetterCapital();

        private bool AtMostNofHorizontalGridLines(System.Collections.Generic.List<GridLine> gridLines) => AtMostNofGridLines(gridLines, true);

        private string HorizontalGridLinesMessage(WallStorageModel model) =>
            Strings.StringNoOfHorizontalGridLinesShouldBeLessOrEqualToX.Format(wallLimits.GridLinesPerDirection).MakeFirstLetterCapital();

        /// <summary>
        /// Like the other single-list checks below, this passes when the count is at most the
        /// matching limit, so a count equal to the limit is accepted.
        /// </summary>
        private bool AtMostNofConcreteDefinitions(System.Collections.Generic.List<ConcreteDefinition> cds) => cds.Count <= wallLimits.ConcreteDefinitions;

        private string ConcreteDefinitionsMessage(WallStorageModel model) =>
            Strings.StringNoOfConcreteDefinitionsShouldBeLessOrEqualToX.Format(wallLimits.ConcreteDefinitions);

        private bool AtMostNofReinforcementDefinitions(System.Collections.Generic.List<ReinforcementDefinition> rds) => rds.Count <= wallLimits.ReinforcementDefinitions;

        private string ReinforcementDefinitionsMessage(WallStorageModel model) =>
            Strings.StringNoOfReinforcementDefinitionsShouldBeLessOrEqualToX.Format(wallLimits.ReinforcementDefinitions);

        private bool AtMostNofPlateDefinitions(System.Collections.Generic.List<PlateDefinition> pds) => pds.Count <= wallLimits.PlateDefinitions;

        /// <summary>
        /// Formats the limit into the localized text, then capitalizes the first letter of the
        /// result.
        /// </summary>
        private string PlateDefinitionsMessage(WallStorageModel model) =>
            Strings.StringNoOfPlateDefinitionsShouldBeLessOrEqualTo0.Format(wallLimits.PlateDefinitions).MakeFirstLetterCapital();

        private bool AtMostNofPlateDesignCriteriaDefinitions(System.Collections.Generic.List<PlateDesignCriteriaDefinition> pdcs) => pdcs.Count <= wallLimits.PlateDesignCriteriaDefinitions;

        private string PlateDesignCriteriaDefinitionsMessage(WallStorageModel model) =>
            Strings.StringNoOfPlateDesignCriteriaDefinitionsShouldBeLessOrEqualTo0.Format(wallLimits.PlateDesignCriteriaDefinitions)
                .MakeFirstLetterCapital();

        private bool AtMostNofPlateCrackingCoefficientDefinitions(System.Collections.Generic.List<PlateCrackingCoefficientDefinition> pccs) =>
            pccs.Count <= wallLimits.PlateCrackingCoefficientDefinitions;

        private string PlateCrackingCoefficientDefinitionsMessage(WallStorageModel model) =>
            Strings.StringNoOfPlateCrackingCoefficientDefinitionsShouldBeLessOrEqualTo0.Format(wallLimits.PlateCrackingCoefficientDefinitions);

        private bool AtMostNofStiffenerDefinitions(System.Collections.Generic.List<StiffenerDefinition> sds) => sds.Count <= wallLimits.StiffenerDefinitions;

        private string StiffenerDefinitionsMessage(WallStorageModel model) =>
            Strings.StringNoOfStiffenerDefinitionsShouldBeLessOrEqualTo0.Format(wallLimits.StiffenerDefinitions).MakeFirstLetterCapital();


        private bool AtMostNofStiffenerDesignCriteriaDefinitions(
            System.Collections.Generic.List<StiffenerDesignCriteriaDefinition> sds) => sds.Count <= wallLimits.StiffenerDesignCriteriaDefinitions;

        private string StiffenerDesignCriteriaDefinitionsMessage(WallStorageModel model) =>
            Strings.StringNoOfStiffenerDesignCriteriaDefinitionsShouldBeLessOrEqualTo0.Format(wallLimits.StiffenerDesignCriteriaDefinitions)
                .MakeFirstLetterCapital();

        /// <summary>
        /// Compares the stiffener cracking coefficient list to its own limit, separate from the
        /// plate cracking coefficient limit above.
        /// </summary>
        private bool AtMostNofStiffenerCrackingCoefficientDefinitions(System.Collections.Generic.List<StiffenerCrackingCoefficientDefinition> sccs) => sccs.Count <= wallLimits.StiffenerCrackingCoefficientDefinitions;

        private string StiffenerCrackingCoefficientDefinitionsMessage(WallStorageModel model) =>
            Strings.StringNo_of_stiffener_cracking_coefficient_definitions_should_be_less_or_equal_to__0_.Format(wallLimits.StiffenerCrackingCoefficientDefinitions)
                .MakeFirstLetterCapital();


        /// <summary>
        /// Load case definitions are held to the LoadCases limit.
        /// </summary>
        private bool AtMostNofLoadCaseDefinitions(System.Collections.Generic.List<LoadCaseDefinition> lds) => lds.Count <= wallLimits.LoadCases;

        private string LoadCaseDefinitionsMessage(WallStorageModel model) =>
            Strings.StringNoOfLoadCaseDefinitionsShouldBeLessOrEqualToX.Format(wallLimits.LoadCases);


        /// <summary>
        /// Quotes the combined limit, because the rule checks the sum of both combination lists
        /// rather than each list.
        /// </summary>
        private string LoadCombinationsMessage(WallStorageModel model) =>
            Strings.StringTotalNoOfLoadCombinationsShouldBeLessOrEqualToX.Format(wallLimits.TotalLoadCombinations);

        /// <summary>
        /// Counts every node in the list against TotalNoOfNodes.
        /// </summary>
        private bool AtMostNofNodes(System.Collections.Generic.List<Node> nodes) => nodes.Count <= wallLimits.TotalNoOfNodes;

        private string NodesMessage(WallStorageModel model) => Strings.StringTotalNoOfNodesShouldBeLessOrEqualToX.Format(wallLimits.TotalNoOfNodes);

        private bool AtMostNofStiffeners(System.Collections.Generic.List<LinearObject> lines) => lines.Count <= wallLimits.TotalNoOfStiffeners;

        private string StiffenersMessage(WallStorageModel model) =>
            Strings.StringTotalNoOfStifenersShouldBeLessOrEqualTo0.Format(wallLimits.TotalNoOfStiffeners);

        /// <summary>
        /// Compares inclusively to TotalNoOfPlates, so with a limit of 0 any plate at all fails.
        /// </summary>
        private bool AtMostNofPlates(System.Collections.Generic.List<Plate> plates) => plates.Count <= wallLimits.TotalNoOfPlates;

        private string PlatesMessage(WallStorageModel model) =>
            Strings.StringTotalNoOfPlatesShouldBeLessOrEqualTo0.Format(wallLimits.TotalNoOfPlates);

        #endregion

    }
}
