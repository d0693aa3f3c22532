/*
 * Builds a fresh wall model from the base factory and folds an evaluated template's output into
 * it. Merge fills in missing plate labels and replaces load data when the template supplies load
 * cases. It then merges each kind of definition through MergeDefinition, which renames labels that
 * collide and carries every reference along through UpdateLabel and RestoreLabels. Order matters:
 * definitions that others point to are merged before plate and stiffener definitions, and those
 * before the plates, stiffeners and nodes that use them. That way each rename reaches its
 * dependents before they are added. The incoming EvaluationResult objects are changed in place and
 * then added to the target model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreUtilities;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.Services.LoadCombination;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine.DTO;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using TemplateEngineSupport;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine
{
	internal sealed class FinalModelMerger
	{
		/// <summary>
		/// Called once per Merge; all merged content is added to the model this returns.
		/// </summary>
		private readonly Func<WallStorageModel> baseModelFactory;

		public FinalModelMerger(Func<WallStorageModel> baseModelFactory)
		{
			this.baseModelFactory = baseModelFactory ?? throw new ArgumentNullException(nameof(baseModelFactory));
		}

		public WallStorageModel Merge(EvaluationResult operations)
		{
			var targetModel = this.baseModelFactory();

			// Must run before the plate definitions are merged, so that a label assigned here is
			// later renamed along with its definition if it collides.
			MergeGridSettingsPropertiesIfApplicable(operations, targetModel);
			MergeLoadsIfApplicable(operations, targetModel);

			// The first callback points references in dependent definitions from a colliding label
			// to a temporary label. The second points them from the temporary label to the final
			// one. Plate and stiffener definitions are still unmerged here, so their references
			// are fixed before they are added.
			this.MergeDefinition(targetModel.ConcreteDefinitions, operations.ConcreteDefinitions, ConcreteDefinition.LabelPrefix,
				(label, temporaryLabel) =>
				{
					this.UpdateLabel(operations.PlateDefinitions, label, d => d.ConcreteLabel, d => d.ConcreteLabel = temporaryLabel);
					this.UpdateLabel(operations.StiffenerDefinitions, label, d => d.ConcreteLabel, d => d.ConcreteLabel = temporaryLabel);
				},
				mappings =>
				{
					this.RestoreLabels(mappings, operations.PlateDefinitions, d => d.ConcreteLabel, (d, label) => d.ConcreteLabel = label);
					this.RestoreLabels(mappings, operations.StiffenerDefinitions, d => d.ConcreteLabel, (d, label) => d.ConcreteLabel = label);
				});

			this.MergeDefinition(targetModel.ReinforcementDefinitions, operations.ReinforcementDefinitions, ReinforcementDefinition.LabelPrefix,
				(label, temporaryLabel) =>
				{
					this.UpdateLabel(operations.PlateDefinitions, label, d => d.ReinforcementLabel, d => d.ReinforcementLabel = temporaryLabel);
					this.UpdateLabel(operations.StiffenerDefinitions, label, d => d.ReinforcementLabel, d => d.ReinforcementLabel = temporaryLabel);
				},
				mappings =>
				{
					this.RestoreLabels(mappings, operations.PlateDefinitions, d => d.ReinforcementLabel, (d, label) => d.ReinforcementLabel = label);
					this.RestoreLabels(mappings, operations.StiffenerDefinitions, d => d.ReinforcementLabel, (d, label) => d.ReinforcementLabel = label);
				});

			this.MergeDefinition(targetModel.PlateCrackingCoefficientDefinitions, operations.PlateCrackingCoefficientDefinitions, PlateCrackingCoefficientDefinition.LabelPrefix,
				(label, temporaryLabel) => this.UpdateLabel(operations.PlateDefinitions, label, d => d.CrackingCoefficientsLabel, d => d.CrackingCoefficientsLabel = temporaryLabel),
				mappings => this.RestoreLabels(mappings, operations.PlateDefinitions, d => d.CrackingCoefficientsLabel, (d, label) => d.CrackingCoefficientsLabel = label));

			// The prefix is used only when a colliding label cannot be incremented.
			this.MergeDefinition(targetModel.PlateDesignCriteriaDefinitions, operations.PlateDesignCriteriaDefinitions, "PDC",
				(label, temporaryLabel) => this.UpdateLabel(operations.PlateDefinitions, label, d => d.DesignCriteriaLabel, d => d.DesignCriteriaLabel = temporaryLabel),
				mappings => this.RestoreLabels(mappings, operations.PlateDefinitions, d => d.DesignCriteriaLabel, (d, label) => d.DesignCriteriaLabel = label));

			this.MergeDefinition(targetModel.StiffenerCrackingCoefficientDefinitions, operations.StiffenerCrackingCoefficientDefinitions, StiffenerCrackingCoefficientDefinition.LabelPrefix,
				(label, temporaryLabel) => this.UpdateLabel(operations.StiffenerDefinitions, label, d => d.CrackingCoefficientsLabel, d => d.CrackingCoefficientsLabel = temporaryLabel),
				mappings => this.RestoreLabels(mappings, operations.StiffenerDefinitions, d => d.CrackingCoefficientsLabel, (d, label) => d.CrackingCoefficientsLabel = label));

			this.MergeDefinition(targetModel.StiffenerDesignCriteriaDefinitions, operations.StiffenerDesignCriteriaDefinitions, StiffenerDesignCriteriaDefinition.LabelPrefix,
				(label, temporaryLabel) => this.UpdateLabel(operations.StiffenerDefinitions, label, d => d.DesignCriteriaLabel, d => d.DesignCriteriaLabel = temporaryLabel),
				mappings => this.RestoreLabels(mappings, operations.StiffenerDefinitions, d => d.DesignCriteriaLabel, (d, label) => d.DesignCriteriaLabel = label));

			// Merged after every definition kind it references, so its own reference fields
			// already hold final labels when it is added. Its renames then flow down to the
			// plates.
			this.MergeDefinition(targetModel.PlateDefinitions, operations.PlateDefinitions, PlateDefinition.LabelPrefix,
				(label, temporaryLabel) => this.UpdateLabel(operations.Plates, label, d => d.Assignments.PlateLabel, d => d.Assignments.PlateLabel = temporaryLabel),
				mappings => this.RestoreLabels(mappings, operations.Plates, d => d.Assignments.PlateLabel, (d, label) => d.Assignments.PlateLabel = label));

			this.MergeDefinition(targetModel.StiffenerDefinitions, operations.StiffenerDefinitions, StiffenerDefinition.LabelPrefix,
				(label, temporaryLabel) => this.UpdateLabel(operations.Stiffeners, label, d => d.Assignments.StiffenerLabel, d => d.Assignments.StiffenerLabel = temporaryLabel),
				mappings => this.RestoreLabels(mappings, operations.Stiffeners, d => d.Assignments.StiffenerLabel, (d, label) => d.Assignments.StiffenerLabel = label));

			this.MergeDefinition(targetModel.SupportDefinitions, operations.Supports, "Sup",
				(label, temporaryLabel) =>
				{
					this.UpdateLabel(operations.Stiffeners, label, d => d.Assignments.SupportLabel, d => d.Assignments.SupportLabel = temporaryLabel);
					this.UpdateLabel(operations.Nodes, label, d => d.Assignments.SupportLabel, d => d.Assignments.SupportLabel = temporaryLabel);
				},
				mappings =>
				{
					this.RestoreLabels(mappings, operations.Stiffeners, d => d.Assignments.SupportLabel, (d, label) => d.Assignments.SupportLabel = label);
					this.RestoreLabels(mappings, operations.Nodes, d => d.Assignments.SupportLabel, (d, label) => d.Assignments.SupportLabel = label);
				});

			this.MergeDefinition(targetModel.SpringDefinitions, operations.Springs, SpringDefinition.LabelPrefix,
				(label, temporaryLabel) => this.UpdateLabel(operations.Nodes, label, d => d.Assignments.SpringLabel, d => d.Assignments.SpringLabel = temporaryLabel),
				mappings => this.RestoreLabels(mappings, operations.Nodes, d => d.Assignments.SpringLabel, (d, label) => d.Assignments.SpringLabel = label));

			// Added only after all definition merges, so their assignment labels already point to
			// the final definition labels.
			targetModel.Plates.AddRange(operations.Plates);
			targetModel.LinearObjects.AddRange(operations.Stiffeners);
			targetModel.Nodes.AddRange(operations.Nodes);

			// Runs last and overwrites the base model's grid label settings only when the template
			// defines them.
			EnhanceModelInformation(operations, targetModel);

			return targetModel;
		}

		private static void MergeLoadsIfApplicable(EvaluationResult operations, WallStorageModel targetModel)
		{
			// Without template load cases, the base model's load cases and combinations stay as
			// they are.
			if (!operations.LoadCases.Any())
			{
				return;
			}

			// Both combination lists are emptied before the checks below. An early return
			// therefore leaves the model with the new load cases and no combinations.
			targetModel.LoadCaseDefinitions.Clear();
			targetModel.ServiceLoadCombinations.Clear();
			targetModel.UltimateLoadCombinations.Clear();

			targetModel.LoadCaseDefinitions.AddRange(operations.LoadCases);

			var loadCases = operations.LoadCases;
			// Checked before the Dead test because all-Others also fails that test; this order
			// reports the more specific message.
			if (loadCases.All(d => d.LoadCaseType == LoadCaseType.Others))
			{
				var type = operations.Errors;
				type.Add(new TemplateMessage(Localizer.Strings.StringCannotUpdateLoadCombinationsWhenTypeOfAllLoadCasesIsOthers.TranslateRef()));
				return;
			}

			if (loadCases.All(d => d.LoadCaseType != LoadCaseType.Dead))
			{
				var type = operations.Errors;
				type.AddRange(new[] { new TemplateMessage(Localizer.Strings.StringCannotUpdateLoadCombinationsWhenLoadCaseTypeDeadIsNotPresent.TranslateRef()) });
				return;
			}

			var calculator = new LoadCombinationsCalculator();
			// The combinations are built from the base model's design code, not from anything in
			// the template result.
			targetModel.ServiceLoadCombinations.AddRange(calculator.CreateServiceCombinations(loadCases, targetModel.ModelInfo.DesignCode));
			targetModel.UltimateLoadCombinations.AddRange(calculator.CreateUltimateCombinations(loadCases, targetModel.ModelInfo.DesignCode));
		}

		private static void EnhanceModelInformation(EvaluationResult operations, WallStorageModel targetModel)
		{
			if (!operations.GridSettings.IsDefined)
			{
				return;
			}

			targetModel.ModelInfo.HorizontalLabelOrderAndType = operations.GridSettings.HorizontalLabelOrderAndType;
			targetModel.ModelInfo.HorizontalLabelsLocation = operations.GridSettings.HorizontalLabelsLocation;
			targetModel.ModelInfo.EdgeExtensionHorizontal = operations.GridSettings.EdgeExtensionHorizontal;
			targetModel.ModelInfo.VerticalLabelOrderAndType = operations.GridSettings.VerticalLabelOrderAndType;
			targetModel.ModelInfo.VerticalLabelsLocation = operations.GridSettings.VerticalLabelsLocation;
			targetModel.ModelInfo.EdgeExtensionVertical = operations.GridSettings.EdgeExtensionVertical;
		}

		private static void MergeGridSettingsPropertiesIfApplicable(EvaluationResult operations, WallStorageModel targetModel)
		{
			foreach (var plate in operations.Plates)
			{
				// Only solid plates with a blank label get a default; any other plate keeps its
				// assignment.
				var transformedPlateIsStandard = plate.Assignments.PlateType == ShapeType.Solid;
				var transformedPlatePropertyNotSet = string.IsNullOrWhiteSpace(plate.Assignments.PlateLabel);
				var plateWillBeTransformed = transformedPlateIsStandard && transformedPlatePropertyNotSet;
				if (!plateWillBeTransformed)
				{
					continue;
				}

				if (operations.PlateDefinitions.Any())
				{
					// Prefers the template's first plate definition, whose label may still be
					// renamed by the later merge.
					plate.Assignments.PlateLabel = operations.PlateDefinitions.First().Label;
				}
				else
				{
					// Falls back to the base model's first plate definition, or null when the base
					// model has none.
					plate.Assignments.PlateLabel = targetModel.PlateDefinitions.FirstOrDefault()?.Label;
				}
			}
		}

		/// <summary>
		/// Each mapping holds a final label as key and a temporary label as value. Items whose
		/// label exactly matches the temporary label, compared ordinally, get the final label back.
		/// </summary>
		private void RestoreLabels<T>(IDictionary<string, string> mappings, ICollection<T> items, Func<T, string> getLabel, Action<T, string> setLabel)
		{
			foreach (var mapping in mappings)
			{
				foreach (var item in items)
				{
					if (string.Equals(getLabel(item), mapping.Value, StringComparison.Ordinal))
					{
						setLabel(item, mapping.Key);
					}
				}
			}
		}

		/// <summary>
		/// Calls setLabel for every item whose label matches the given label under
		/// ModelHelper.LabelEquals, so several items can be redirected at once.
		/// </summary>
		private void UpdateLabel<T>(IList<T> sourceDefinitionsList, string label, Func<T, string> getLabel, Action<T> setLabel)
		{
			foreach (var definition in sourceDefinitionsList)
			{
				if (ModelHelper.LabelEquals(getLabel(definition), label))
				{
					setLabel(definition);
				}
			}
		}

		/// <summary>
		/// Appends the incoming definitions to the target list, giving each colliding definition a
		/// new label, and passes the renames to the callbacks.
		/// </summary>
		private void MergeDefinition<T>(IList<T> sourceDefinitionsList, IList<T> transformedDefinitions, string labelPrefix, Action<string, string> updateLabelPropertyBefore, Action<IDictionary<string, string>> updateLabelPropertyAfter)
			where T : class, IDefinition
		{
			// The list grows as definitions are added, so a clash between two incoming definitions
			// is caught as well as a clash with the base model.
			var labels = sourceDefinitionsList.Select(d => d.Label).ToList();
			var mappings = new Dictionary<string, string>();

			foreach (var transformedDefinition in transformedDefinitions)
			{
				if (labels.Contains(transformedDefinition.Label))
				{
					string newLabel = transformedDefinition.Label;
					// First tries to increment the existing label with a "-" separator. If that
					// fails, it takes the next free code with the given prefix.
					if (!LabelSequencer.TryIncrementLabel(labels, ref newLabel, "-"))
					{
						newLabel = LabelSequencer.GetNextPrefixedCode(labels, labelPrefix);
					}

					// A temporary unique label is needed because references renamed straight to
					// newLabel could be picked up again. For example, if incoming A became X, a
					// later incoming definition originally named X would also capture A's
					// references when its own references are redirected.
					var oldLabel = Guid.NewGuid().ToString("N");

					// Throws if newLabel is already a key, so each rename within one call must
					// yield a distinct label.
					mappings.Add(newLabel, oldLabel);

					// Runs while the definition still has its original label, which is what the
					// dependents match on.
					updateLabelPropertyBefore(transformedDefinition.Label, oldLabel);

					// The definition is renamed only after its dependents have been moved to the
					// temporary label.
					transformedDefinition.Label = newLabel;
				}

				labels.Add(transformedDefinition.Label);

				sourceDefinitionsList.Add(transformedDefinition);
			}

			// Runs once after all renames, when no temporary label can still clash with a final
			// label.
			updateLabelPropertyAfter(mappings);
		}
	}
}
