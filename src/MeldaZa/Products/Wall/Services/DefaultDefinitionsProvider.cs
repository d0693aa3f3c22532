using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using App.UnitDisplay;
using CoreUtilities;
using EditorSupport;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.Services;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace MeldaZa.Products.Wall.Services
{
    /// <summary>
    /// Supplies definitions taken from a stored template for a unit system and design code,
    /// converted to the project's units.
    /// </summary>
    internal sealed class DefaultDefinitionsProvider : IDefinitionFactory
    {
        readonly IStorageModelFactory dbProvider;
        readonly IWallProjectContext project;

        public DefaultDefinitionsProvider(IStorageModelFactory defaultProjectProvider, IWallProjectContext project)
        {
            this.dbProvider = defaultProjectProvider;
            this.project = project;
        }
        /// <summary>
        /// Fills in missing default definitions for the model using its own unit system and design
        /// code. Definitions the model already holds are kept, and only unassigned ones get missing
        /// labels.
        /// </summary>
        public void LoadWallModel(WallModel model)
        {
            var unitSystem = model.ModelInfo.UnitSystem;
            var designCode = model.ModelInfo.DesignCode;

            // Each definition kind is filled only when its list is empty. A kind the model already
            // has is never extended, and a null from the factory leaves the list empty.
            if (!model.SupportDefinitions.Any()) 
            { 
                var definition = CreateSupportDefinition(unitSystem, designCode);
                if (definition is not null)
                {
                    model.SupportDefinitions.Add(new SupportDefinitionModel(definition)); 
                }
            } 
            if (!model.SpringDefinitions.Any()) 
            { 
                var definition = CreateSpringDefinition(unitSystem, designCode);
                if (definition is not null)
                {
                    model.SpringDefinitions.Add(new SpringDefinitionModel(definition)); 
                }
            } 
            if (!model.ConcreteDefinitions.Any()) 
            { 
                var definition = CreateConcreteDefinition(unitSystem, designCode);
                if (definition is not null) 
                { 
                    model.ConcreteDefinitions.Add(new ConcreteDefinitionModel(definition));
                }
            } 
            if (!model.ReinforcementDefinitions.Any()) 
            {
                var definition = CreateReinforcementDefinition(unitSystem, designCode);
                if (definition is not null) 
                { 
                    model.ReinforcementDefinitions.Add(new ReinforcementDefinitionModel(definition)); 
                }
            } 
            if (!model.PlateDesignCriteriaDefinitions.Any()) 
            { 
                var definition = CreatePlateDesignCriteria(unitSystem, designCode);
                if (definition is not null)
                {
                    model.PlateDesignCriteriaDefinitions.Add(new PlateDesignCriteriaDefinitionModel(definition)); 
                }
            } 
            if (!model.PlateCrackingCoefficientDefinitions.Any()) 
            { 
                var definition = CreatePlateCrackingCoefficient(unitSystem, designCode);
                if (definition is not null)
                {
                    model.PlateCrackingCoefficientDefinitions.Add(new PlateCrackingCoefficientDefinitionModel(definition)); 
                }
            }
            // A new plate is linked to the first concrete, reinforcement, cracking and criteria
            // definitions. Those blocks run before this one so that the first entries exist. Any
            // of the four labels becomes null when its list is still empty.
            if (!model.PlateDefinitions.Any())
            {
                var plateDefinition = CreatePlateDefinition(unitSystem, designCode);
                if (plateDefinition is not null)
                {
                    plateDefinition.ConcreteLabel = model.ConcreteDefinitions.FirstOrDefault()?.Label;
                    plateDefinition.ReinforcementLabel = model.ReinforcementDefinitions.FirstOrDefault()?.Label;
                    plateDefinition.CrackingCoefficientsLabel = model.PlateCrackingCoefficientDefinitions.FirstOrDefault()?.Label;
                    plateDefinition.DesignCriteriaLabel = model.PlateDesignCriteriaDefinitions.FirstOrDefault()?.Label;

                    model.PlateDefinitions.Add(new PlateDefinitionModel(plateDefinition));
                }
            }

            if (!model.StiffenerCrackingCoefficientDefinitions.Any())
            {
                var stiffenerCrackingCoefficientDefinition = CreateStiffenerCrackingCoefficient(unitSystem, designCode);
                if (stiffenerCrackingCoefficientDefinition is not null)
                {
                    model.StiffenerCrackingCoefficientDefinitions.Add(new StiffenerCrackingCoefficientDefinitionModel(stiffenerCrackingCoefficientDefinition));
                }
            }

            // The model must end up with at least one circular design criteria definition. This
            // block runs when the list is empty or when no entry is circular.
            if (!model.StiffenerDesignCriteriaDefinitions.Any() ||
                model.StiffenerDesignCriteriaDefinitions.All(d => d.Layout != StiffenerReinforcementLayout.Circular))
            {
                var stiffenerDesignCriteriaDefinitionCircular = CreateStiffenerDesignCriteria(
                    StiffenerReinforcementLayout.Circular
                );

                if (stiffenerDesignCriteriaDefinitionCircular is not null)
                {
                    // A template label can clash with a label already in the model. In that case
                    // the next free code with the criteria prefix is used instead, so labels stay
                    // unique and label references do not become ambiguous.
                    if (model.StiffenerDesignCriteriaDefinitions.Any(d => ModelHelper.LabelEquals(d.Label, stiffenerDesignCriteriaDefinitionCircular.Label))) 
                    {
                        stiffenerDesignCriteriaDefinitionCircular.Label = LabelSequencer.GetNextPrefixedCode(
                            model.StiffenerDesignCriteriaDefinitions.Select(d => d.Label).ToList<string>(),
                            StiffenerDesignCriteriaDefinition.LabelPrefix);
                    }
                    model.StiffenerDesignCriteriaDefinitions.Add(new StiffenerDesignCriteriaDefinitionModel(stiffenerDesignCriteriaDefinitionCircular));
                }
            }

            // This check reads the list after the circular block above has run. If the list
            // started empty, it now holds only the circular default, so a rectangular one is added
            // too. Swapping the two blocks would change which defaults appear.
            if (!model.StiffenerDesignCriteriaDefinitions.Any() ||
                model.StiffenerDesignCriteriaDefinitions.All(d => d.Layout == StiffenerReinforcementLayout.Circular))
            {
                var stiffenerDesignCriteriaDefinitionRectangular = CreateStiffenerDesignCriteria(
                    StiffenerReinforcementLayout.Rectangular
                );

                if (stiffenerDesignCriteriaDefinitionRectangular is not null)
                {
                    if (model.StiffenerDesignCriteriaDefinitions.Any(d => ModelHelper.LabelEquals(d.Label, stiffenerDesignCriteriaDefinitionRectangular.Label)))
                    {
                        stiffenerDesignCriteriaDefinitionRectangular.Label = LabelSequencer.GetNextPrefixedCode(
                            model.StiffenerDesignCriteriaDefinitions.Select(d => d.Label).ToList<string>(),
                            StiffenerDesignCriteriaDefinition.LabelPrefix);
                    }
                    model.StiffenerDesignCriteriaDefinitions.Add(new StiffenerDesignCriteriaDefinitionModel(stiffenerDesignCriteriaDefinitionRectangular));
                }
            }


            // Works like the design criteria pair above: a round stiffener is added unless one
            // already exists, and the rectangle block below relies on seeing it.
            if (!model.StiffenerDefinitions.Any() ||
                model.StiffenerDefinitions.All(s => s.SectionType != StiffenerSectionType.Round))
            {
                var stiffenerDefinitionRound = CreateStiffenerDefinition(
                    StiffenerSectionType.Round
                );

                if (stiffenerDefinitionRound is not null)
                {
                    // Same label clash handling as for the criteria, using the stiffener label
                    // prefix.
                    if (model.StiffenerDefinitions.Any(s => ModelHelper.LabelEquals(s.Label, stiffenerDefinitionRound.Label)))
                    {
                        stiffenerDefinitionRound.Label = LabelSequencer.GetNextPrefixedCode(
                            model.StiffenerDefinitions.Select(s => s.Label).ToList<string>(),
                            StiffenerDefinition.LabelPrefix);
                    }
                    stiffenerDefinitionRound.ConcreteLabel = model.ConcreteDefinitions.FirstOrDefault()?.Label;
                    stiffenerDefinitionRound.ReinforcementLabel = model.ReinforcementDefinitions.FirstOrDefault()?.Label;
                    stiffenerDefinitionRound.CrackingCoefficientsLabel = model.StiffenerCrackingCoefficientDefinitions.FirstOrDefault()?.Label;
                    // The round stiffener points at a circular criteria definition. One exists
                    // here because the circular block above runs first.
                    stiffenerDefinitionRound.DesignCriteriaLabel = model.StiffenerDesignCriteriaDefinitions.FirstOrDefault(d => d.Layout == StiffenerReinforcementLayout.Circular)?.Label;

                    model.StiffenerDefinitions.Add(new StiffenerDefinitionModel(stiffenerDefinitionRound));
                }
            }

            // Runs when the list is empty or every stiffener is round, which includes the case
            // where the round default was just added.
            if (!model.StiffenerDefinitions.Any() ||
                model.StiffenerDefinitions.All(s => s.SectionType == StiffenerSectionType.Round))
            {
                var stiffenerDefinitionRectangle = CreateStiffenerDefinition(
                    StiffenerSectionType.Rectangle
                );

                if (stiffenerDefinitionRectangle is not null)
                {
                    if (model.StiffenerDefinitions.Any(s => ModelHelper.LabelEquals(s.Label, stiffenerDefinitionRectangle.Label)))
                    {
                        stiffenerDefinitionRectangle.Label = LabelSequencer.GetNextPrefixedCode(
                            model.StiffenerDefinitions.Select(s => s.Label).ToList<string>(),
                            StiffenerDefinition.LabelPrefix);
                    }
                    stiffenerDefinitionRectangle.ConcreteLabel = model.ConcreteDefinitions.FirstOrDefault()?.Label;
                    stiffenerDefinitionRectangle.ReinforcementLabel = model.ReinforcementDefinitions.FirstOrDefault()?.Label;
                    stiffenerDefinitionRectangle.CrackingCoefficientsLabel = model.StiffenerCrackingCoefficientDefinitions.FirstOrDefault()?.Label;
                    // A rectangle stiffener takes the first criteria definition that is not
                    // circular, so any non-circular layout counts.
                    stiffenerDefinitionRectangle.DesignCriteriaLabel = model.StiffenerDesignCriteriaDefinitions.FirstOrDefault(d => d.Layout != StiffenerReinforcementLayout.Circular)?.Label;

                    model.StiffenerDefinitions.Add(new StiffenerDefinitionModel(stiffenerDefinitionRectangle));
                }
            }

            // Only stiffeners that no input line uses by label get their missing references
            // filled. Definitions that are already in use keep their blank labels as they are.
            foreach (var stiffenerDefinition in model.StiffenerDefinitions)
            {
                var isAssignedToAnyInputLine = model.LinearObjects.Any(l => ModelHelper.LabelEquals(stiffenerDefinition.Label, l.LinearObjectAssignments.StiffenerLabel));
                if (!isAssignedToAnyInputLine)
                {
                    if (String.IsNullOrWhiteSpace(stiffenerDefinition.ConcreteLabel))
                    {
                        stiffenerDefinition.ConcreteLabel = model.ConcreteDefinitions.FirstOrDefault()?.Label;
                    }
                    if (String.IsNullOrWhiteSpace(stiffenerDefinition.ReinforcementLabel))
                    {
                        stiffenerDefinition.ReinforcementLabel = model.ReinforcementDefinitions.FirstOrDefault()?.Label;
                    }
                    // Round stiffeners are paired with a circular criteria definition, and every
                    // other section type with the first non-circular one.
                    if (String.IsNullOrWhiteSpace(stiffenerDefinition.DesignCriteriaLabel))
                    {
                        if (stiffenerDefinition.SectionType == StiffenerSectionType.Round)
                        {
                            stiffenerDefinition.DesignCriteriaLabel = model.StiffenerDesignCriteriaDefinitions.FirstOrDefault(d => d.Layout == StiffenerReinforcementLayout.Circular)?.Label;
                        }
                        else
                        {
                            stiffenerDefinition.DesignCriteriaLabel = model.StiffenerDesignCriteriaDefinitions.FirstOrDefault(d => d.Layout != StiffenerReinforcementLayout.Circular)?.Label;
                        }
                    }
                }
            }
            // Same rule for plates: a plate that no shape uses by label has its empty concrete,
            // reinforcement and criteria labels set to the first available definition. Its
            // cracking label is left as it is.
            foreach (var plateDefinition in model.PlateDefinitions)
            {
                var isAssignedToAnyInputShape = model.Shapes.Any(s => ModelHelper.LabelEquals(plateDefinition.Label, s.Assignments.PlateLabel));
                if (!isAssignedToAnyInputShape)
                {
                    if (String.IsNullOrWhiteSpace(plateDefinition.ConcreteLabel))
                    {
                        plateDefinition.ConcreteLabel = model.ConcreteDefinitions.FirstOrDefault()?.Label;
                    }
                    if (String.IsNullOrWhiteSpace(plateDefinition.ReinforcementLabel))
                    {
                        plateDefinition.ReinforcementLabel = model.ReinforcementDefinitions.FirstOrDefault()?.Label;
                    }
                    if (String.IsNullOrWhiteSpace(plateDefinition.DesignCriteriaLabel))
                    {
                        plateDefinition.DesignCriteriaLabel = model.PlateDesignCriteriaDefinitions.FirstOrDefault()?.Label;
                    }
                }
            }

            // Runs after every list has been filled, so a support definition is available to
            // assign and all labels can be resolved.
            model.Definitions.RebuildAllLookups();
            model.ResolveDefinitionLabels(true);
        }
        /// <summary>
        /// The parameterless overloads use the unit system and design code of the current project
        /// model.
        /// </summary>
        public PlateDefinition CreatePlateDefinition()
        {
            return CreatePlateDefinition(project.Model.ModelInfo.UnitSystem, project.Model.ModelInfo.DesignCode);
        }
        public PlateDefinition CreatePlateDefinition(UnitSystem unitSystem, DesignCode designCode)
        {
            return GetDefaultDefinition(unitSystem, designCode, d => d.PlateDefinitions);
        }
        public SupportDefinition CreateSupportDefinition()
        {
            return CreateSupportDefinition(project.Model.ModelInfo.UnitSystem, project.Model.ModelInfo.DesignCode);
        }
        public SupportDefinition CreateSupportDefinition(UnitSystem unitSystem, DesignCode designCode)
        {
            return GetDefaultDefinition(unitSystem, designCode, d => d.SupportDefinitions);
        }
        public SpringDefinition CreateSpringDefinition()
        {
            return CreateSpringDefinition(project.Model.ModelInfo.UnitSystem, project.Model.ModelInfo.DesignCode);
        }
        public SpringDefinition CreateSpringDefinition(UnitSystem unitSystem, DesignCode designCode)
        {
            return GetDefaultDefinition(unitSystem, designCode, d => d.SpringDefinitions);
        }
        public StiffenerDefinition CreateStiffenerDefinition(UnitSystem unitSystem, DesignCode designCode)
        {
            return GetDefaultDefinition(unitSystem, designCode, d => d.StiffenerDefinitions);
        }
        public StiffenerDefinition CreateStiffenerDefinition()
        {
            return this.CreateStiffenerDefinition(project.Model.ModelInfo.UnitSystem, project.Model.ModelInfo.DesignCode);
        }
        public StiffenerDefinition CreateStiffenerDefinition(StiffenerSectionType sectionType)
        {
            // Uses the unit system and design code of project.Model and keeps only template
            // stiffeners of the requested section type.
            return GetDefaultDefinition(project.Model.ModelInfo.UnitSystem, project.Model.ModelInfo.DesignCode, d => d.StiffenerDefinitions.Where(i => i.SectionType == sectionType).ToList<StiffenerDefinition>());
        }
        public StiffenerDefinition CreateStiffenerDefinition(UnitSystem unitSystem, DesignCode designCode, StiffenerSectionType sectionType)
        {
            return GetDefaultDefinition(unitSystem, designCode, d => d.StiffenerDefinitions.Where(i => i.SectionType == sectionType).ToList<StiffenerDefinition>());
        }
        public StiffenerDesignCriteriaDefinition CreateStiffenerDesignCriteria()
        {
            return CreateStiffenerDesignCriteria(
                project.Model.ModelInfo.UnitSystem,
                project.Model.ModelInfo.DesignCode
            );
        }
        /// <summary>
        /// Only template entries whose Layout is one of the given values qualify. Passing no
        /// layouts selects nothing, which leads to the fallback path and then to an exception.
        /// </summary>
        public StiffenerDesignCriteriaDefinition CreateStiffenerDesignCriteria(params StiffenerReinforcementLayout[] layout)
        {
            return GetDefaultDefinition(
                project.Model.ModelInfo.UnitSystem,
                project.Model.ModelInfo.DesignCode,
                d => d.StiffenerDesignCriteriaDefinitions.Where(i => layout.Contains(i.Layout)).ToList<StiffenerDesignCriteriaDefinition>()
            );
        }
        /// <summary>
        /// Unlike the layout overload, this takes the first template entry whatever its layout.
        /// </summary>
        public StiffenerDesignCriteriaDefinition CreateStiffenerDesignCriteria(UnitSystem unitSystem, DesignCode designCode)
        {
            return GetDefaultDefinition(unitSystem, designCode, d => d.StiffenerDesignCriteriaDefinitions);
        }
        public ConcreteDefinition CreateConcreteDefinition()
        {
            return CreateConcreteDefinition(project.Model.ModelInfo.UnitSystem, project.Model.ModelInfo.DesignCode);
        }
        public ConcreteDefinition CreateConcreteDefinition(UnitSystem unitSystem, DesignCode designCode)
        {
            return GetDefaultDefinition(unitSystem, designCode, d => d.ConcreteDefinitions);
        }
        public ReinforcementDefinition CreateReinforcementDefinition()
        {
            return CreateReinforcementDefinition(project.Model.ModelInfo.UnitSystem, project.Model.ModelInfo.DesignCode);
        }
        public ReinforcementDefinition CreateReinforcementDefinition(UnitSystem unitSystem, DesignCode designCode)
        {
            return GetDefaultDefinition(unitSystem, designCode, d => d.ReinforcementDefinitions);
        }
        public PlateCrackingCoefficientDefinition CreatePlateCrackingCoefficient()
        {
            return CreatePlateCrackingCoefficient(project.Model.ModelInfo.UnitSystem, project.Model.ModelInfo.DesignCode);
        }
        public PlateCrackingCoefficientDefinition CreatePlateCrackingCoefficient(UnitSystem unitSystem, DesignCode designCode)
        {
            return GetDefaultDefinition(unitSystem, designCode, d => d.PlateCrackingCoefficientDefinitions);
        }
        public PlateDesignCriteriaDefinition CreatePlateDesignCriteria()
        {
            return CreatePlateDesignCriteria(project.Model.ModelInfo.UnitSystem, project.Model.ModelInfo.DesignCode);
        }
        public PlateDesignCriteriaDefinition CreatePlateDesignCriteria(UnitSystem unitSystem, DesignCode designCode)
        {
            return GetDefaultDefinition(unitSystem, designCode, d => d.PlateDesignCriteriaDefinitions);
        }
        public StiffenerCrackingCoefficientDefinition CreateStiffenerCrackingCoefficient()
        {
            return CreateStiffenerCrackingCoefficient(project.Model.ModelInfo.UnitSystem, project.Model.ModelInfo.DesignCode);
        }
        public StiffenerCrackingCoefficientDefinition CreateStiffenerCrackingCoefficient(UnitSystem unitSystem, DesignCode designCode)
        {
            return GetDefaultDefinition(unitSystem, designCode, d => d.StiffenerCrackingCoefficientDefinitions);
        }

        /// <summary>
        /// Takes the first definition the selector yields from the stored template for this unit
        /// system and design code. If the template yields none, it uses the built-in default model
        /// instead. If that also yields none, First throws InvalidOperationException, so every
        /// caller either gets a definition or an exception, never null.
        /// </summary>
        private T GetDefaultDefinition<T>(UnitSystem unitSystem, DesignCode designCode, Func<WallStorageModel, IList<T>> definitionsSelector) where T : IDefinition
        {
            // A new storage model is requested on every call, so a single LoadWallModel pass asks
            // the factory once for each definition kind it fills.
            var storageModel = this.dbProvider.CreateStorageModel(unitSystem, designCode);
            T defaultDefinition;
            var definitions = definitionsSelector(storageModel);
            if (definitions.Any())
            {
                defaultDefinition = definitions.First();
            }
            else
            {
#if DEBUG
                Debugger.Launch();
#endif
                storageModel = global::App.UnitDisplay.WallModelFactory.CreateDefaultModel(designCode, unitSystem);
                definitions = definitionsSelector(storageModel);
                defaultDefinition = definitions.First();
            }

            // Values are converted from the template's units into the units of project.Model, not
            // into those of the model passed to LoadWallModel. The conversion works on the
            // definition that is then returned.
            var unitsConverter = new UnitsConverter(storageModel.Units, this.project.Model.Units);
            unitsConverter.ConvertDefinition(defaultDefinition);
            return defaultDefinition;
        }
    }
}
