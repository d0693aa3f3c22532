/*
 * Tracks which load case of the project model is selected and offers previous and next commands
 * that step through Project.Model.LoadCaseDefinitions by list index. A selection made through the
 * SelectedLoadCase property is dropped while the project is changing its model or updating
 * definitions. An accepted selection raises SelectedLoadCaseChanged and re-queries both navigation
 * commands. The commands are also re-queried whenever the undo manager reports a property change,
 * and on demand through InvalidateCommandsCommand. A separate set of flags records whether load
 * cases were modified and whether the service and ultimate combinations have been visited.
 */
using System;
using System.ComponentModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using Telerik.Windows.Controls;
using App.Diagrams;
using EditorSupport;

namespace LoadCaseSelection
{
    internal sealed class LoadCaseSelectionViewModel : NotifyPropertyChangedObjectBase, LoadsContext2
    {
        #region PropertiesNotActedOn

        public bool LoadCasesModified { get; set; }

        public bool ServiceLoadCombinationsVisited { get; set; }
        public bool UltimateLoadCombinationsVisited { get; set; }

        public event EventHandler<LoadCaseChangedEventArgs> SelectedLoadCaseChanged;
        /// <summary>
        /// Sets the selection without the SelectedLoadCase setter's project-state guard and without
        /// raising SelectedLoadCaseChanged. PropertyChanged fires only when a different instance is
        /// passed, but the commands are re-queried in every case, including the same instance.
        /// </summary>
        public void SelectLoadCase(LoadCaseDefinitionModel caseDefinition)
        {
            if (!ReferenceEquals(caseDefinition, SelectedLoadCase))
            {
                selectedLoadCase = caseDefinition;
                RaisePropertyChanged(nameof(SelectedLoadCase));
            }
            InvalidateCommands();
        }

        public void SetParsedFalse()
        {
            LoadCasesModified = false;
            UltimateLoadCombinationsVisited = false;
            ServiceLoadCombinationsVisited = false;
        }

        /// <summary>
        /// Marks load cases as modified and clears both visited flags, so neither combination set
        /// counts as visited after a load-case change, while SetParsedFalse clears all three.
        /// </summary>
        public void NotifyLoadCasesChanged()
        {
            LoadCasesModified = true;
            ServiceLoadCombinationsVisited = false;
            UltimateLoadCombinationsVisited = false;
        }

        #endregion PropertiesNotActedOn

        #region Properties

        private readonly IWallProjectContext project;

        private readonly DelegateCommand goToPreviousLoadCommand, goToNextLoadCommand, invalidateCommandsCommand;

        private LoadCaseDefinitionModel selectedLoadCase;

        public IWallProjectContext Project => project;

        public DelegateCommand GoToPreviousLoadCommand => goToPreviousLoadCommand;

        public DelegateCommand GoToNextLoadCommand => goToNextLoadCommand;

        public DelegateCommand InvalidateCommandsCommand => invalidateCommandsCommand;

        public LoadCaseDefinitionModel SelectedLoadCase
        {
            get => selectedLoadCase;
            set
            {
                // The assignment is ignored entirely while the project is changing its model or
                // updating definitions; otherwise the event and the command refresh run only when
                // SetProperty returns true.
                if (!Project.IsChangingModelExtended && !Project.IsUpdatingDefinitions && SetProperty(ref selectedLoadCase, value, nameof(SelectedLoadCase)))
                {
                    OnSelectedLoadCaseChanged(new LoadCaseChangedEventArgs(value, false));
                    InvalidateCommands();
                }
            }
        }
        #endregion Properties

        #region Constructors

        public LoadCaseSelectionViewModel(IWallProjectContext project)
        {
            this.project = project;
            goToNextLoadCommand = new DelegateCommand(GoToNextLoadCommandExecutor, GoToNextLoadCommandCanExecute);
            goToPreviousLoadCommand = new DelegateCommand(GoToPreviousLoadCommandExecutor, GoToPreviousLoadCommandCanExecute);
            invalidateCommandsCommand = new DelegateCommand(InvalidateCommandsCommandExecutor);
            // Any property change on the undo manager re-queries CanExecute, so navigation
            // availability is re-checked after undo-manager activity.
            project.UndoManager.PropertyChanged += UndoManager_PropertyChanged;
        }

        #endregion Constructors

        #region Methods

        private void InvalidateCommands()
        {
            GoToNextLoadCommand.InvalidateCanExecute();
            GoToPreviousLoadCommand.InvalidateCanExecute();
        }

        private bool GoToPreviousLoadCommandCanExecute(object obj)
        {
            if (Project.Model == null) return false;

            // IndexOf gives -1 for a null selection or one not in the list, and -1 > 0 is false,
            // so being on the first item or having no match disables this command.
            int currentLoadIndex = Project.Model.LoadCaseDefinitions.IndexOf(SelectedLoadCase);
            return currentLoadIndex > 0;
        }

        private void GoToPreviousLoadCommandExecutor(object obj)
        {
            int currentLoadIndex = Project.Model.LoadCaseDefinitions.IndexOf(SelectedLoadCase);
            // Moving goes through the SelectedLoadCase setter, so the step is dropped while the
            // project is updating and otherwise raises SelectedLoadCaseChanged.
            if (currentLoadIndex > 0)
                SelectedLoadCase = Project.Model.LoadCaseDefinitions[currentLoadIndex - 1];
        }

        private bool GoToNextLoadCommandCanExecute(object obj)
        {
            if (Project.Model == null) return false;

            int currentLoadIndex = Project.Model.LoadCaseDefinitions.IndexOf(SelectedLoadCase);
            // Example: with 3 cases, index 2 gives 2 < 2, which is false. A selection not in the
            // list gives -1 < 2, which is true, and executing then selects item 0. With an empty
            // list, -1 < -1 is false.
            return currentLoadIndex < Project.Model.LoadCaseDefinitions.Count - 1;
        }

        private void GoToNextLoadCommandExecutor(object obj)
        {
            int currentLoadIndex = Project.Model.LoadCaseDefinitions.IndexOf(SelectedLoadCase);
            if (currentLoadIndex < Project.Model.LoadCaseDefinitions.Count - 1)
                SelectedLoadCase = Project.Model.LoadCaseDefinitions[currentLoadIndex + 1];
        }

        private void UndoManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InvalidateCommands();
        }

        /// <summary>
        /// Lets the view force a CanExecute re-query of both navigation commands.
        /// </summary>
        private void InvalidateCommandsCommandExecutor(object obj)
        {
            InvalidateCommands();
        }
        #endregion Methods

        #region Protected Events

        /// <summary>
        /// Null-conditional invoke, so raising the event with no subscribers does nothing.
        /// </summary>
        protected void OnSelectedLoadCaseChanged(LoadCaseChangedEventArgs e) =>
            SelectedLoadCaseChanged?.Invoke(this, e);

        #endregion Protected Events
    }
}
