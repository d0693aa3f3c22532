/*
 * Parses load-combination text against the current wall model and, on success, replaces the
 * model's service and ultimate combinations. The parser result supplies a self-weight flag and
 * both combination lists. Each list is converted to LoadCombinationDefinitions by matching
 * coefficients to existing load cases by position; extra load cases are created and added to the
 * model's own list when needed. The combinations are replaced only if both lists are non-empty and
 * the self-weight check passes. Self-weight is then set on the case labelled A alone, or on none.
 */
using System.Collections.Generic;
using System.Linq;
using App.WallModelValidation;
using MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common;
using LoadCombinationExport;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.IO.LoadCombinations;
using MeldaZa.CoreAssets.AppManager.Wall.IO.LoadCombinations.Model;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.Localizer;

namespace MeldaZa.CoreAssets.AppManager.Wall.ImportExport.LoadCombinations
{
    public sealed class LoadCombinationImporter : ICombinationImporter
    {
        /// <summary>
        /// Label of the case that can carry self-weight. It is also the first label used when the
        /// model has no load cases.
        /// </summary>
        private const char DefaultLoadCaseLabel = 'A';

        public IOperationResult ImportLoadCombinations(string data, WallStorageModel wallStorageModel)
        {
            var parser = new LoadCombinationsParser(WallStorageExtensions.ToReportModel(wallStorageModel),
                WallLimits.Instance);
            var loadCombinationsParserResult = parser.LoadCombinations(data);
            // On a parse failure the parser's message is returned and the model's combinations
            // stay unchanged.
            if (!loadCombinationsParserResult.IsSuccess)
            {
                return new ImportResult { Success = false, Error = loadCombinationsParserResult.Error.Message };
            }
            var serviceLoadCombinations = new List<LoadCombinationDefinition>();
            var ultimateLoadCombinations = new List<LoadCombinationDefinition>();
            var includeSelfWeight = loadCombinationsParserResult.Value.SelfWeight;

            ParseLoadCombinations(loadCombinationsParserResult.Value.ServiceDefinitions, serviceLoadCombinations, wallStorageModel.LoadCaseDefinitions);
            ParseLoadCombinations(loadCombinationsParserResult.Value.UltimateDefinitions, ultimateLoadCombinations, wallStorageModel.LoadCaseDefinitions);

            // Both the service list and the ultimate list must yield at least one combination; if
            // either is empty, nothing is imported.
            if (!serviceLoadCombinations.Any() || !ultimateLoadCombinations.Any())
            {
                return new ImportResult { Success = false, Error = Strings.StringNothingToImport, HasFoundNothingToImport = true };
            }

            if (includeSelfWeight && !CanSelfWeightBeIncluded(wallStorageModel.LoadCaseDefinitions))
            {
                return new ImportResult { Success = false, Error = Strings.StringSelfWeightCanOnlyBeAppliedToLoadCasesDeadAndOthers };
            }

            // Every load case is reset here. Only the case labelled A gets self-weight, and only
            // when the flag is set.
            SetSelfWeightInclusionToLoadCases(wallStorageModel.LoadCaseDefinitions, includeSelfWeight);
            UpdateWallStorageModel(wallStorageModel, serviceLoadCombinations, ultimateLoadCombinations);

            return new ImportResult { Success = true };
        }

        /// <summary>
        /// Each coefficient goes to the load case at the same position in the list. If a
        /// combination has more coefficients than there are load cases, a new Others case with the
        /// next label is appended to the shared list, so later combinations and the ultimate pass
        /// reuse it. Example: with cases A and B and coefficients 1.2, 1.6, 0.5, a case C is
        /// created for 0.5.
        /// </summary>
        private void ParseLoadCombinations(List<CombinationDefinition> combinationDefinitions,
            List<LoadCombinationDefinition> loadCombinationDefinitions, List<LoadCaseDefinition> loadCaseDefinitions
        )
        {
            // Worked out once per call and advanced after each added case, so the cases created in
            // one pass get consecutive labels.
            var loadCaseLabel = GetNextLoadCaseLabel(loadCaseDefinitions);

            foreach (var combination in combinationDefinitions)
            {
                var loadCaseCoefficients = new List<LoadCaseCoefficient>();
                var index = 0;
                foreach (var coefficient in combination.Coefficients)
                {
                    var loadCase = index < loadCaseDefinitions.Count ? loadCaseDefinitions[index] : CreateTemporaryLoadCase(loadCaseLabel);
                    if (index >= loadCaseDefinitions.Count)
                    {
                        loadCaseDefinitions.Add(loadCase);
                        loadCaseLabel++;
                    }
                    var loadCaseCoefficient = new LoadCaseCoefficient(loadCase.Case, coefficient);
                    loadCaseCoefficients.Add(loadCaseCoefficient);
                    index++;
                }
                var loadCombinationDefinition = new LoadCombinationDefinition(combination.Label, loadCaseCoefficients);
                loadCombinationDefinitions.Add(loadCombinationDefinition);
            }
        }

        private bool CanSelfWeightBeIncluded(IReadOnlyList<LoadCaseDefinition> loadCaseDefinitions)
        {
            // Only the case labelled A is checked, and it must be Dead or Others; First throws if
            // no case has that label.
            var firstLoadCase = loadCaseDefinitions.First(g => g.Case == DefaultLoadCaseLabel.ToString());
            var canBeIncluded = firstLoadCase.LoadCaseType == LoadCaseType.Dead ||
                                firstLoadCase.LoadCaseType == LoadCaseType.Others;

            return canBeIncluded;
        }

        private bool IsSelfWeightIncluded(bool existsSelfWeight, string loadCaseLabel)
        {
            var defaultLabel = DefaultLoadCaseLabel.ToString();
            var shouldIncludeSelfWeight = existsSelfWeight && string.Equals(loadCaseLabel, defaultLabel);
            return shouldIncludeSelfWeight;
        }

        private void UpdateWallStorageModel(WallStorageModel wallStorageModel,
            IEnumerable<LoadCombinationDefinition> serviceLoadCombinations,
            IEnumerable<LoadCombinationDefinition> ultimateLoadCombinations
            )
        {
            wallStorageModel.ServiceLoadCombinations.Clear();
            wallStorageModel.UltimateLoadCombinations.Clear();
            wallStorageModel.ServiceLoadCombinations.AddRange(serviceLoadCombinations);
            wallStorageModel.UltimateLoadCombinations.AddRange(ultimateLoadCombinations);
            ModelHelper.AdjustNumberOfLoadCombinationCoefficients(wallStorageModel);
        }

        private char GetNextLoadCaseLabel(List<LoadCaseDefinition> loadCaseDefinitions)
        {
            if (!loadCaseDefinitions.Any())
            {
                return DefaultLoadCaseLabel;
            }

            // Takes the highest Case string and advances its first character by one, so cases A
            // and C give D. Only the first character counts, so a highest label of AB gives B.
            var maxLabelAsChar = loadCaseDefinitions.Max(g => g.Case).FirstOrDefault();
            var nextLabel = (char)(maxLabelAsChar + 1);

            return nextLabel;
        }

        /// <summary>
        /// Created cases always have the type Others and self-weight set to false.
        /// </summary>
        private LoadCaseDefinition CreateTemporaryLoadCase(char label)
        {
            return new LoadCaseDefinition(label.ToString(), string.Empty, false, LoadCaseType.Others);
        }

        private void SetSelfWeightInclusionToLoadCases(List<LoadCaseDefinition> loadCaseDefinitions, bool showSelfWeight)
        {
            foreach (var loadCase in loadCaseDefinitions)
            {
                loadCase.IsSelfWeightIncluded = IsSelfWeightIncluded(showSelfWeight, loadCase.Case);
            }
        }
    }
}
