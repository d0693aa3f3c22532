/*
 * Stores the factor for each load case type within one named load combination and prints the
 * combination as an equation. Factors live in a dictionary keyed by type, so each type appears at
 * most once and a later SetFactor replaces an earlier value. The internal constructor takes five
 * LoadFactor entries and a set of primary types that callers use to decide whether the combination
 * applies. Zero-valued entries are left out, so HasCaseType reports only the nonzero factors given
 * there.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using LoadCombinationParsing;

namespace MeldaZa.CoreAssets.AppManager.Wall.Services.LoadCombination;

public sealed class LoadCombinationFactors
{
    /// <summary>
    /// Fixes the order and letter of each term in ToString; a type missing from this table is never
    /// printed, even when it has a factor.
    /// </summary>
    private static readonly List<Tuple<LoadCaseType, string>> UltimateLabel = new()
    {
        new Tuple<LoadCaseType, string>(LoadCaseType.Dead, "D"),
        new Tuple<LoadCaseType, string>(LoadCaseType.Live, "L"),
        new Tuple<LoadCaseType, string>(LoadCaseType.Snow, "S"),
        new Tuple<LoadCaseType, string>(LoadCaseType.Wind, "W"),
        new Tuple<LoadCaseType, string>(LoadCaseType.EQ, "E"),
        new Tuple<LoadCaseType, string>(LoadCaseType.Soil, "H")
    };

    private readonly Dictionary<LoadCaseType, double> _factorsByType = new();

    private readonly IReadOnlyHashSet<LoadCaseType> _primaryLoadCaseTypes;

    private readonly string _label;

    /// <summary>
    /// Returns a new list on each call, so a caller may change factors while looping over it.
    /// </summary>
    public IReadOnlyList<LoadCaseType> CaseTypes => _factorsByType.Keys.ToList();

    public IReadOnlyHashSet<LoadCaseType> PrimaryLoadCaseTypes => _primaryLoadCaseTypes;

    public string Label => _label;

    public int Count => _factorsByType.Count;

    public LoadCombinationFactors(string label)
    {
        _label = label;
        _primaryLoadCaseTypes = new ReadOnlyHashSet<LoadCaseType>();
    }

    /// <summary>
    /// Entries are added in argument order, so if two share a type the later nonzero one wins.
    /// </summary>
    internal LoadCombinationFactors(string label, LoadFactor factor1, LoadFactor factor2, LoadFactor factor3, LoadFactor factor4, LoadFactor factor5, params LoadCaseType[] primaryTypes)
    {
        _label = label;
        _primaryLoadCaseTypes = new ReadOnlyHashSet<LoadCaseType>(primaryTypes);
        AddBasicLoad(factor1);
        AddBasicLoad(factor2);
        AddBasicLoad(factor3);
        AddBasicLoad(factor4);
        AddBasicLoad(factor5);
    }

    /// <summary>
    /// The copy keeps the label and every factor but starts with an empty PrimaryLoadCaseTypes,
    /// because it is built through the public constructor.
    /// </summary>
    public LoadCombinationFactors CopyFactors()
    {
        LoadCombinationFactors loadCombinationFactors = new(Label);
        foreach (KeyValuePair<LoadCaseType, double> factors in _factorsByType)
        {
            loadCombinationFactors.SetFactor(factors.Key, factors.Value);
        }

        return loadCombinationFactors;
    }

    public void SetFactor(LoadCaseType loadCaseType, double factor)
    {
        _factorsByType[loadCaseType] = factor;
    }

    public double GetFactor(LoadCaseType loadCaseType)
    {
        return _factorsByType.GetValue(loadCaseType);
    }

    public bool HasCaseType(LoadCaseType loadCaseType)
    {
        return _factorsByType.ContainsKey(loadCaseType);
    }

    public bool HasFactors()
    {
        return _factorsByType.Any();
    }

    /// <summary>
    /// Example: label U1 with D 1.2, L 1.6 and W -1 gives "U1 = 1.2D + 1.6L - 1.0W"; whole numbers
    /// use F1 to show one decimal, others use G, and the trailing space is trimmed.
    /// </summary>
    public override string ToString()
    {
        StringBuilder stringBuilder = new();
        stringBuilder.Append(Label + " = ");
        bool flag = true;
        foreach (Tuple<LoadCaseType, string> item in UltimateLabel)
        {
            if (!HasCaseType(item.Item1))
            {
                continue;
            }

            double caseValue = GetFactor(item.Item1);
            string text = ((!(caseValue == Math.Floor(caseValue))) ? "G" : "F1");
            // A negative term always gets a minus sign and its absolute value, even as the first
            // term; flag only suppresses the plus before the first printed term.
            if (caseValue < 0.0)
            {
                caseValue = Math.Abs(caseValue);
                stringBuilder.Append("- " + caseValue.ToString(text, CultureInfo.InvariantCulture) + item.Item2 + " ");
            }
            else if (!flag)
            {
                stringBuilder.Append("+ " + caseValue.ToString(text, CultureInfo.InvariantCulture) + item.Item2 + " ");
            }
            else
            {
                stringBuilder.Append(caseValue.ToString(text, CultureInfo.InvariantCulture) + item.Item2 + " ");
            }

            flag = false;
        }

        return stringBuilder.ToString().Trim();
    }

    private void AddBasicLoad(LoadFactor factor)
    {
        if (factor.Value != 0.0)
        {
            SetFactor(factor.Type, factor.Value);
        }
    }
}
