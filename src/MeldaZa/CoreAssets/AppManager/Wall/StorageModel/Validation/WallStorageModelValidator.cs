/*
 * Checks a wall storage model by attaching a per-item validator to each of its definition, load
 * combination, load case, entity and grid line collections and a single validator to its solver
 * options, then adding shared domain rules bound to the wall limits. Most definition validators
 * receive a delegate that returns their whole collection. Each delegate captures the model being
 * validated.
 */
using System.Linq;
using App.WallModelValidation;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation
{
    public sealed class WallStorageModelValidator : PanelValidatorBase<WallStorageModel>
    {
        public WallStorageModelValidator( ValidationContext2 context ) : base( context ) {
            // The factory form builds a new validator for each item. The collection delegate
            // therefore reads the list from the same model instance that owns that item.
            RuleForEach( m => m.ConcreteDefinitions ).SetValidator( ( m, c ) => new Definitions.ConcreteValidator( context, () => m.ConcreteDefinitions ) );
            RuleForEach( m => m.ReinforcementDefinitions ).SetValidator( ( m, c ) => new Definitions.ReinforcementValidator( context, () => m.ReinforcementDefinitions ) );
            RuleForEach( m => m.PlateDefinitions ).SetValidator( ( m, c ) => new Definitions.PlateDefinitionValidator( context, () => m.PlateDefinitions ) );
            RuleForEach( m => m.PlateCrackingCoefficientDefinitions ).SetValidator( ( m, c ) => new Definitions.PlateCrackingCoefficientValidator( context, () => m.PlateCrackingCoefficientDefinitions ) );
            RuleForEach( m => m.PlateDesignCriteriaDefinitions ).SetValidator( ( m, c ) => new Definitions.PlateDesignCriteriaValidator( context, () => m.PlateDesignCriteriaDefinitions ) );
            RuleForEach( m => m.StiffenerDesignCriteriaDefinitions ).SetValidator( ( m, c ) => new Definitions.StiffenerDesignCriteriaValidator( context, () => m.StiffenerDesignCriteriaDefinitions ) );
            RuleForEach( m => m.StiffenerCrackingCoefficientDefinitions ).SetValidator( ( m, c ) => new Definitions.StiffenerCrackingCoefficientValidator( context, () => m.StiffenerCrackingCoefficientDefinitions ) );
            // The stiffener validator also receives the stiffener design criteria collection. No
            // other definition validator here gets a second collection.
            RuleForEach( m => m.StiffenerDefinitions ).SetValidator( ( m, c ) => new Definitions.StiffenerValidator( context, () => m.StiffenerDefinitions, () => m.StiffenerDesignCriteriaDefinitions ) );
            RuleForEach( m => m.SupportDefinitions ).SetValidator( ( m, c ) => new Definitions.SupportValidator( context, () => m.SupportDefinitions ) );
            RuleForEach( m => m.SpringDefinitions ).SetValidator( ( m, c ) => new Definitions.SpringValidator( context, () => m.SpringDefinitions ) );

            // Service and ultimate combinations share one validator type, and the ItemType
            // argument tells the two lists apart.
            RuleForEach( m => m.ServiceLoadCombinations ).SetValidator( ( m, c ) => new Definitions.LoadCombinationValidator( context, () => m.ServiceLoadCombinations, ItemType.ServiceLoadCombo ) );
            RuleForEach( m => m.UltimateLoadCombinations ).SetValidator( ( m, c ) => new Definitions.LoadCombinationValidator( context, () => m.UltimateLoadCombinations, ItemType.UltimateLoadCombo ) );
            RuleForEach( m => m.LoadCaseDefinitions ).SetValidator( ( m, c ) => new Definitions.LoadCaseValidator( context, () => m.LoadCaseDefinitions ) );

            // These entity validators are built once and reused for every item. They get no view
            // of the surrounding collection.
            RuleForEach( m => m.Nodes ).SetValidator( new NodeValidator( context ) );
            RuleForEach( m => m.Plates ).SetValidator( new PlateValidator( context ) );
            RuleForEach( m => m.LinearObjects ).SetValidator( new LinearObjectValidator( context ) );
            // Each grid line is checked only against lines of the same orientation, including
            // itself. For a horizontal line, the list holds every horizontal line. OfType drops
            // any item that is not an IGridLine.
            RuleForEach( m => m.GridLines ).SetValidator( ( m, g ) => new Definitions.GridLineValidatorCore( context, m.GridLines.Where( c => c.IsHorizontal == g.IsHorizontal ).OfType<Entities.Others.IGridLine>().ToList() ) );
            RuleFor( m => m.SolverOptions ).SetValidator( new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions.SolverOptionsValidator<SolverOptions>( context ) );

            // Include merges the domain model rules, built with the wall limits singleton, into
            // this validator's own rules.
            Include( new DomainModelRulesValidator( context, WallLimits.Instance ) );
        }
    }
}
