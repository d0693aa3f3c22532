/*
 * Turns legacy thickness grid elements into plate definitions in the storage model, reusing
 * existing ones where it can. The constructor wraps every MatThickness entry into a pool of
 * candidates. GetOrCreatePlateDefinition resolves each element's index to a thickness and takes a
 * pooled entry of that thickness. If none is left, it looks for an exact match in the model's
 * list, and only then creates a new definition. Every non-null result ends up in the model's
 * PlateDefinitions list, which this class changes directly.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy
{
    using MeldaZa.CoreAssets.AppManager.Wall.Core;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Helper class to encapsulate and simplify the conversion process for plate definitions found in <see cref="MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities.MatThickness"/>
    /// </summary>
    internal sealed class PlateDefinitionsHelper
    {
        private readonly CadDocument.WallDocument document;
        private readonly WallStorageModel model;
        /// <summary>
        /// Pool of unconsumed candidates built from MatThickness; an entry leaves the pool once it
        /// is matched by thickness.
        /// </summary>
        private readonly List<PlateDefinition> definitions = new List<PlateDefinition>();

        public PlateDefinitionsHelper(CadDocument.WallDocument document, WallStorageModel model)
        {
            this.document = document ?? throw new ArgumentNullException(nameof(document));
            this.model = model ?? throw new ArgumentNullException(nameof(model));

            this.definitions.AddRange(this.document.WallData.MatThickness.Select(a => new PlateDefinition(a)));
        }

        /// <summary>
        /// Searches for an existing <see cref="PlateDefinition"/> in the <see cref="StorageModel.WallStorageModel.PlateDefinitions"/> list
        /// with the specified thickness and assigned labels.
        /// </summary>
        /// <param name="thickness">Element holding the thickness index and the assigned property indices</param>
        /// <returns>Existing matching <see cref="PlateDefinition"/>, if found. Otherwise, a newly created <see cref="PlateDefinition"/>.</returns>
        public PlateDefinition GetOrCreatePlateDefinition(LegacyRecords.GridElement thickness)
        {
            // A negative thickness index yields null and leaves the model untouched.
            if (thickness.Thick < 0)
            {
                return null;
            }

            // This is the model's own list instance, so each Add below changes the model.
            List<PlateDefinition> plateDefs = this.model.PlateDefinitions;

            string lbl = AssignmentsHelper.AssignLabel(this.model.PlateDefinitions, thickness.Thick);
            string concreteLbl = AssignmentsHelper.AssignLabel(this.model.ConcreteDefinitions, thickness.Concrete);
            string steelLbl = AssignmentsHelper.AssignLabel(this.model.ReinforcementDefinitions, thickness.Steel);
            string plateCriteriaLbl = AssignmentsHelper.AssignLabel(this.model.PlateDesignCriteriaDefinitions, thickness.PlateCriteria);
            string plateCrackingLbl = AssignmentsHelper.AssignLabel(this.model.PlateCrackingCoefficientDefinitions, thickness.PlateCraking);
            // Thick must be a valid index into MatThickness; the dimension read here drives every
            // match below.
            float thicknessDimen = this.document.WallData.MatThickness[thickness.Thick].Thickness;

            // Thicknesses are floats, so they match within a tolerance of 1E-7 rather than by
            // exact equality.
            PlateDefinition resultingDefinition = this.definitions.FirstOrDefault(a => Math.Abs(a.Thickness - thicknessDimen) < 1E-7);
            if (resultingDefinition != null)
            {
                // Removing the entry means a later element of the same thickness, perhaps with
                // other labels, goes to the model search or creation path instead of overwriting
                // this entry.
                this.definitions.Remove(resultingDefinition);
                resultingDefinition.ConcreteLabel = concreteLbl;
                resultingDefinition.ReinforcementLabel = steelLbl;
                resultingDefinition.DesignCriteriaLabel = plateCriteriaLbl;
                resultingDefinition.CrackingCoefficientsLabel = plateCrackingLbl;

                plateDefs.Add(resultingDefinition);
            }
            else
            {
                // Reuses a definition only when the thickness and all four labels agree;
                // string.Equals treats two null labels as equal.
                resultingDefinition = plateDefs.FirstOrDefault(a => Math.Abs(a.Thickness - thicknessDimen) < 1E-7 &&
                                                                    string.Equals(a.ConcreteLabel, concreteLbl) &&
                                                                    string.Equals(a.ReinforcementLabel, steelLbl) &&
                                                                    string.Equals(a.CrackingCoefficientsLabel, plateCrackingLbl) &&
                                                                    string.Equals(a.DesignCriteriaLabel, plateCriteriaLbl));
            }

            if (resultingDefinition == null)
            {
                // Counts the labels that contain lbl as a substring. For example, existing labels
                // A and A_1 with lbl A give a count of 2, so the new label is A_2.
                int count = string.IsNullOrWhiteSpace(lbl)
                    ? plateDefs.Count
                    : plateDefs.Count(a => a.Label.Contains(lbl));

                if (string.IsNullOrWhiteSpace(lbl))
                {
                    // With no base label, a fresh prefixed code is generated from all current
                    // labels.
                    lbl = CoreUtilities.LabelSequencer.GetNextPrefixedCode(plateDefs.Select(a => a.Label).ToList(), PlateDefinition.LabelPrefix);
                }
                else
                {
                    lbl = $"{lbl}_{count}";
                }

                resultingDefinition = new PlateDefinition(lbl, thicknessDimen, concreteLbl, steelLbl, plateCriteriaLbl, plateCrackingLbl);
                plateDefs.Add(resultingDefinition);
            }

            return resultingDefinition;
        }
    }
}
