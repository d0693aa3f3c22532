/*
 * Expands a design code's catalog of load combinations into concrete combinations over the
 * project's load cases. Each catalog entry that applies is paired with a copy whose Wind and EQ
 * factors are negated. For each of the two, Dead, Live, Snow and Soil factors are written to the
 * matching cases, then Wind and EQ factors are spread across their cases, with one combination per
 * case when a type has several. The results are deduplicated, stripped of all-zero combinations
 * and labelled in order with the given prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using CoreUtilities;
using LoadCombinationParsing;

namespace MeldaZa.CoreAssets.AppManager.Wall.Services.LoadCombination;

public sealed class LoadCombinationsCalculator
{
    public IList<LoadCombinationDefinition> CreateServiceCombinations(IList<LoadCaseDefinition> cases, DesignCode code)
    {
        IList<LoadCombinationFactors> combinations = LoadCombinationCatalog.GetLoadCombinations(code, LoadCombinationLevel.Service);
        return CreateCombinations(LoadCombinationLevel.Service, cases, combinations, "S");
    }

    public IList<LoadCombinationDefinition> CreateUltimateCombinations(IList<LoadCaseDefinition> cases, DesignCode code)
    {
        IList<LoadCombinationFactors> combinations = LoadCombinationCatalog.GetLoadCombinations(code, LoadCombinationLevel.Ultimate);
        return CreateCombinations(LoadCombinationLevel.Ultimate, cases, combinations, "U");
    }

    public IList<LoadCombinationDefinition> CreateCombinations(LoadCombinationLevel level, IList<LoadCaseDefinition> cases, IList<LoadCombinationFactors> combinations, string prefix)
    {
        List<LoadCombinationDefinition> list = new();
        LoadCaseType[] twoDirectionCases = new LoadCaseType[2]
        {
            LoadCaseType.Wind,
            LoadCaseType.EQ
        };
        LoadCaseType[] twoDirectionCases2 = new LoadCaseType[4]
        {
            LoadCaseType.Dead,
            LoadCaseType.Live,
            LoadCaseType.Snow,
            LoadCaseType.Soil
        };
        // Catalog entries with a negative Wind or EQ factor are dropped; their negated forms come
        // from CreateReversedLoadCombinationFactor instead.
        List<LoadCombinationFactors> list2 = combinations.Where((f) => (f.HasCaseType(LoadCaseType.EQ) && f.GetFactor(LoadCaseType.EQ) < 0.0) || (f.HasCaseType(LoadCaseType.Wind) && f.GetFactor(LoadCaseType.Wind) < 0.0)).ToList();
        combinations = combinations.Except(list2).ToList();
        foreach (LoadCombinationFactors item in combinations)
        {
            // A combination with primary types applies only if every primary type has at least one
            // case; one with no primary types always applies.
            if (item.PrimaryLoadCaseTypes.Any() && !item.PrimaryLoadCaseTypes.All((a) => cases.Any((d) => d.LoadCaseType == a)))
            {
                continue;
            }

            List<LoadCombinationFactors> list3 = this.CreateReversedLoadCombinationFactor(item);
            {
                List<List<LoadCombinationDefinition>> list4 = new();
                foreach (LoadCombinationFactors item2 in list3)
                {
                    // Built from item rather than item2, which gives the same result for these
                    // four types because the reversed copy only changes Wind and EQ.
                    List<LoadCombinationDefinition> definitions = new()
                    {
                        CreatePrimaryLoadCombinations(level, cases, twoDirectionCases2, item)
                    };
                    LoadCaseType[] array = twoDirectionCases;
                    for (int i = 0; i < array.Length; i++)
                    {
                        LoadCaseType type = array[i];
                        List<LoadCaseDefinition> list5 = cases.Where((d) => d.LoadCaseType == type).ToList();
                        // With several cases of the type, each definition is replaced by one clone
                        // per case, and each clone carries the factor on its own case only while
                        // the others stay at zero. Example: two wind cases W1, W2 and two EQ cases
                        // E1, E2 end as four definitions: W1+E1, W1+E2, W2+E1, W2+E2.
                        if (list5.Count > 1 && item2.HasCaseType(type))
                        {
                            // Walking backward keeps the indexes of the definitions not yet
                            // expanded valid while clones are inserted.
                            for (int num = definitions.Count - 1; num >= 0; num--)
                            {
                                List<LoadCombinationDefinition> list6 = Enumerable.Range(0, list5.Count).Select((_) => definitions[num].Clone()).ToList();
                                for (int j = 0; j < list5.Count; j++)
                                {
                                    LoadCaseDefinition caseDefinition = list5[j];
                                    // First throws if no coefficient refers to the case; the
                                    // primary definition holds one coefficient per case, in case
                                    // order.
                                    list6[j].LoadCaseCoefficients.First((a) => a.LoadCase == caseDefinition.Case).Coefficient = item2.GetFactor(caseDefinition.LoadCaseType);
                                }

                                definitions.RemoveAt(num);
                                definitions.InsertRange(num, list6);
                            }

                            continue;
                        }

                        // Otherwise every case of this type in every definition gets the same
                        // factor.
                        foreach (LoadCombinationDefinition item3 in definitions)
                        {
                            foreach (LoadCaseDefinition caseDefinition2 in list5)
                            {
                                item3.LoadCaseCoefficients.First((a) => a.LoadCase == caseDefinition2.Case).Coefficient = item2.GetFactor(caseDefinition2.LoadCaseType);
                            }
                        }
                    }

                    list4.Add(definitions);
                }

                // Both variants expand to the same number of definitions because they have the
                // same case types, so they are interleaved as original, then reversed, at each
                // position.
                int count = list4[0].Count;
                for (int k = 0; k < count; k++)
                {
                    foreach (List<LoadCombinationDefinition> item4 in list4)
                    {
                        list.Add(item4[k]);
                    }
                }

                continue;
            }
        }

        // Duplicates and zeros are removed before labelling, so only the surviving combinations
        // receive labels; when no Wind or EQ case is present, the original and reversed variants
        // carry identical coefficients.
        RemoveDuplicateCombinations(list);
        RemoveZeroCombinations(list);
        CreateCaseLabels(prefix, list);
        return list;
    }

    /// <summary>
    /// Labels follow the final list order, and each request passes the labels issued so far.
    /// </summary>
    private static void CreateCaseLabels(string prefix, List<LoadCombinationDefinition> combinations)
    {
        List<string> list = new();
        foreach (LoadCombinationDefinition combination in combinations)
        {
            string text = LabelSequencer.GetNextPrefixedCode(list, prefix);
            combination.Label = text;
            list.Add(text);
        }
    }

    /// <summary>
    /// Uses a 0.001 tolerance; a definition with no coefficients, as when cases is empty, also
    /// counts as zero.
    /// </summary>
    private static void RemoveZeroCombinations(List<LoadCombinationDefinition> combinations)
    {
        for (int num = combinations.Count - 1; num >= 0; num--)
        {
            if (combinations[num].LoadCaseCoefficients.All((a) => Math.Abs(a.Coefficient) <= 0.001))
            {
                combinations.RemoveAt(num);
            }
        }
    }

    /// <summary>
    /// Each entry is compared only with the entries before it, so the first occurrence survives and
    /// later equal ones are removed.
    /// </summary>
    private static void RemoveDuplicateCombinations(List<LoadCombinationDefinition> combinations)
    {
        for (int num = combinations.Count - 1; num >= 0; num--)
        {
            LoadCombinationDefinition loadCombinationDefinition = combinations[num];
            for (int i = 0; i < num; i++)
            {
                if (combinations[i].HasEqualCoefficients(loadCombinationDefinition))
                {
                    combinations.RemoveAt(num);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Types not in twoDirectionCases get 0 here and are filled in by CreateCombinations; the label
    /// "1" is overwritten by CreateCaseLabels.
    /// </summary>
    private static LoadCombinationDefinition CreatePrimaryLoadCombinations(LoadCombinationLevel level, IList<LoadCaseDefinition> cases, LoadCaseType[] twoDirectionCases, LoadCombinationFactors combination)
    {
        List<LoadCaseCoefficient> list = new();
        foreach (LoadCaseDefinition @case in cases)
        {
            double num = 0.0;
            if (twoDirectionCases.Contains(@case.LoadCaseType))
            {
                num = combination.GetFactor(@case.LoadCaseType);
            }

            list.Add(new LoadCaseCoefficient(@case.Case, num));
        }

        return new LoadCombinationDefinition("1", list);
    }

    /// <summary>
    /// Returns the given instance itself plus a negated copy; for example, 1.2D + 1.0W yields a
    /// second entry, 1.2D - 1.0W.
    /// </summary>
    private List<LoadCombinationFactors> CreateReversedLoadCombinationFactor(LoadCombinationFactors comb)
    {
        List<LoadCombinationFactors> list = new()
        {
            comb
        };
        LoadCombinationFactors loadCombinationFactors = comb.CopyFactors();
        foreach (LoadCaseType caseType in loadCombinationFactors.CaseTypes)
        {
            if (caseType == LoadCaseType.Wind || caseType == LoadCaseType.EQ)
            {
                loadCombinationFactors.SetFactor(caseType, -1.0 * loadCombinationFactors.GetFactor(caseType));
            }
        }

        list.Add(loadCombinationFactors);
        return list;
    }
}
