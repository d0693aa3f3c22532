/*
 * Turns the model's load cases and combinations into a COMBINATIONS section. The section holds a
 * self-weight flag, two reference rows for the load cases (types, then labels), the service
 * combinations and then the ultimate combinations. Load cases are sorted by Case and each
 * combination's coefficients by LoadCase. When LoadCase values match Case values, the coefficient
 * columns line up with the reference rows. All output goes through the supplied builder, whose
 * text is returned.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;

namespace MeldaZa.CoreAssets.AppManager.Wall.ImportExport.LoadCombinations
{
    public sealed class LoadCombinationExporter : ExporterBase
    {
        public string Export(CommandBuilderBase delimitedFileWriter, WallStorageModel wallStorageModel)
        {
            var loadCaseDefinitions = wallStorageModel.LoadCaseDefinitions.OrderBy(g => g.Case).ToList();
            var serviceLoadCombinations = wallStorageModel.ServiceLoadCombinations.ToList();
            var ultimateLoadCombinations = wallStorageModel.UltimateLoadCombinations.ToList();

            // The flag is 1 when any load case has self-weight included and 0 otherwise; which
            // case carries the self-weight is not written.
            var includeSelfWeight = wallStorageModel.LoadCaseDefinitions.Any(l => l.IsSelfWeightIncluded) ? 1 : 0;

            delimitedFileWriter.WriteLine("COMBINATIONS");
            delimitedFileWriter.Append(includeSelfWeight);
            delimitedFileWriter.NewLine();
            WriteLoadCaseDefinitionReference(delimitedFileWriter, loadCaseDefinitions);
            WriteLoadCombinations(delimitedFileWriter, serviceLoadCombinations);
            WriteLoadCombinations(delimitedFileWriter, ultimateLoadCombinations);

            return delimitedFileWriter.GetText();
        }

        /// <summary>
        /// Writes two rows in the sorted order: every load case type, then every label. CommentLast
        /// is called on each row before its line break.
        /// </summary>
        private void WriteLoadCaseDefinitionReference(CommandBuilderBase delimitedFileWriter, List<LoadCaseDefinition> loadCaseDefinitions)
        {
            foreach (var loadCase in loadCaseDefinitions)
            {
                delimitedFileWriter.Append(loadCase.LoadCaseType.ToString());
            }
            delimitedFileWriter.CommentLast();
            delimitedFileWriter.NewLine();
            foreach (var loadCase in loadCaseDefinitions)
            {
                delimitedFileWriter.Append(loadCase.Label);

            }
            delimitedFileWriter.CommentLast();
            delimitedFileWriter.NewLine();
        }

        private void WriteLoadCombinations(CommandBuilderBase delimitedFileWriter, List<LoadCombinationDefinition> loadCombinationDefinitions)
        {
            // A count line comes first, then one row per combination: its label followed by its
            // coefficients with three decimals, so 1.2 is written as 1.200.
            delimitedFileWriter.Append(loadCombinationDefinitions.Count);
            delimitedFileWriter.NewLine();
            foreach (var combinationDefinition in loadCombinationDefinitions)
            {
                // Combinations keep model order; only their coefficients are reordered, so that
                // they match the sorted reference rows.
                var orderedLoadCaseCoefficients = combinationDefinition.LoadCaseCoefficients.OrderBy(l => l.LoadCase).ToList();
                delimitedFileWriter.Append(combinationDefinition.Label);
                foreach (var coefficient in orderedLoadCaseCoefficients)
                    delimitedFileWriter.Append(coefficient.Coefficient.ToString("F3", CultureInfo.InvariantCulture));
                delimitedFileWriter.NewLine();
            }
        }
    }
}
