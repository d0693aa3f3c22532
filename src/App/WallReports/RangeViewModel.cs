using System;
using System.Windows;
using MeldaZa.Products.Wall.Views.Reporting;
using Records;
using WallInfrastructure;

namespace App.WallReports
{
    /// <summary>
    /// The element and node ranges under the report and results explorers.
    /// </summary>
    internal interface RangeViewModel : IViewHost<IRangesView>
    {
        event EventHandler RangeChanged;

        Thickness Margin { get; set; }

        bool IsEnabled { get; set; }

        bool IsExpanded { get; set; }

        bool IsValid { get; }

        /// <summary>The chosen ranges, clamped to the item counts.</summary>
        ElementRanges BuildRangeSelection();

        /// <summary>Sets the item counts of plates, nodes and stiffeners.</summary>
        void SetRangeItems(int platesValue, int nodesValue, int stiffenersValues, bool codeRange = false);
    }

    /// <summary>Makes the ranges view model of an explorer.</summary>
    internal interface RangeViewModelFactory
    {
        RangeViewModel CreateWallRangesViewModel(bool isResultsEnabled);
    }
}
