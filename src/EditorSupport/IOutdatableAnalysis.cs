/*
 * Tracks whether the analysis is outdated. The state can be marked up to date or outdated,
 * refreshed, or switched off entirely. IsOutdatedChanged carries a bool-typed argument, and
 * ApplyModelParameters takes a cancellation checker.
 */
using System;
using Runtime.Utilities;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.GUI.DesktopControls;

namespace EditorSupport
{
    internal interface IOutdatableAnalysis
    {
        event EventHandler<SelectedItemChangedEventArgs<bool>> IsOutdatedChanged;

        bool IsOutdated { get; }

        bool DisableIsOutdatedCompletely { get; set; }

        AnalyticalModel AnalyticalModel { get; set; }

        void MarkUpToDate();

        void MarkOutdated();

        void RefreshOutdatedState();

        void ApplyModelParameters(CancellationChecker cancellationChecker);
    }
}
