/*
 * Load case selection context that holds the selected load case and raises
 * SelectedLoadCaseChanged. It exposes previous, next and command-invalidation delegate commands,
 * and keeps settable flags for modified load cases and for visits to the service and ultimate load
 * combinations.
 */
using System;

using App.Diagrams;

namespace LoadCaseSelection
{
    internal interface LoadsContext2
    {
        event EventHandler<LoadCaseChangedEventArgs> SelectedLoadCaseChanged;

        bool LoadCasesModified
        {
            get;
            set;
        }

        bool ServiceLoadCombinationsVisited
        {
            get;
            set;
        }

        bool UltimateLoadCombinationsVisited
        {
            get;
            set;
        }

        MeldaZa.Products.Wall.Model.Entities.Definitions.LoadCaseDefinitionModel SelectedLoadCase
        {
            get;
            set;
        }

        Telerik.Windows.Controls.DelegateCommand GoToPreviousLoadCommand
        {
            get;
        }

        Telerik.Windows.Controls.DelegateCommand GoToNextLoadCommand
        {
            get;
        }

        Telerik.Windows.Controls.DelegateCommand InvalidateCommandsCommand
        {
            get;
        }

        /// <summary>
        /// SelectLoadCase sits beside the settable SelectedLoadCase, giving two routes to change
        /// the selection.
        /// </summary>
        void SelectLoadCase(MeldaZa.Products.Wall.Model.Entities.Definitions.LoadCaseDefinitionModel loadCase);
        void NotifyLoadCasesChanged();
        void SetParsedFalse();
    }
}
