/*
 * Creates the definition objects a wall model uses: plate, stiffener, concrete, reinforcement,
 * cracking coefficients, design criteria, support and spring. Each kind has a parameterless
 * overload and one taking a UnitSystem and a DesignCode. Stiffener definitions and stiffener
 * design criteria have further overloads. LoadWallModel is the only member that takes an existing
 * model instead of returning a new definition.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.Model;

namespace EditorSupport
{
    internal interface IDefinitionFactory
    {
        PlateDefinition CreatePlateDefinition();

        PlateDefinition CreatePlateDefinition(UnitSystem unitSystem, DesignCode designCode);

        StiffenerDefinition CreateStiffenerDefinition(UnitSystem unitSystem, DesignCode designCode);

        StiffenerDefinition CreateStiffenerDefinition();

        ConcreteDefinition CreateConcreteDefinition();

        ConcreteDefinition CreateConcreteDefinition(UnitSystem unitSystem, DesignCode designCode);

        ReinforcementDefinition CreateReinforcementDefinition();

        ReinforcementDefinition CreateReinforcementDefinition(UnitSystem unitSystem, DesignCode designCode);

        PlateCrackingCoefficientDefinition CreatePlateCrackingCoefficient();

        PlateCrackingCoefficientDefinition CreatePlateCrackingCoefficient(UnitSystem unitSystem, DesignCode designCode);

        StiffenerCrackingCoefficientDefinition CreateStiffenerCrackingCoefficient();

        StiffenerCrackingCoefficientDefinition CreateStiffenerCrackingCoefficient(UnitSystem unitSystem, DesignCode designCode);

        PlateDesignCriteriaDefinition CreatePlateDesignCriteria();

        PlateDesignCriteriaDefinition CreatePlateDesignCriteria(UnitSystem unitSystem, DesignCode designCode);

        StiffenerDesignCriteriaDefinition CreateStiffenerDesignCriteria();

        /// <summary>
        /// A call with no arguments binds to the parameterless overload above, not this one,
        /// because C# prefers a method's normal form over an expanded params form. Pass an empty
        /// array to reach this overload with no layouts.
        /// </summary>
        StiffenerDesignCriteriaDefinition CreateStiffenerDesignCriteria(params StiffenerReinforcementLayout[] stiffenerReinforcementLayouts);

        StiffenerDesignCriteriaDefinition CreateStiffenerDesignCriteria(UnitSystem unitSystem, DesignCode designCode);

        SupportDefinition CreateSupportDefinition();

        SupportDefinition CreateSupportDefinition(UnitSystem unitSystem, DesignCode designCode);

        SpringDefinition CreateSpringDefinition();

        SpringDefinition CreateSpringDefinition(UnitSystem unitSystem, DesignCode designCode);

        /// <summary>
        /// With these two overloads there are four ways to create a stiffener definition: with or
        /// without unit system and design code, each with or without a section type.
        /// </summary>
        StiffenerDefinition CreateStiffenerDefinition(UnitSystem unitSystem, DesignCode designCode, StiffenerSectionType sectionType);

        StiffenerDefinition CreateStiffenerDefinition(StiffenerSectionType sectionType);

        void LoadWallModel(WallModel model);
    }
}
