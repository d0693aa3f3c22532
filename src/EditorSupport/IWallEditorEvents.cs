/*
 * Gathers the editor's notifications in one contract. Its events cover project loading; selection
 * of grids, slabs, nodes, stiffeners and objects; tool and scope requests; definition and settings
 * changes; and solver completion. Its methods refresh views, change selections and apply
 * definitions or settings. Several methods share names or argument types with events, such as
 * OnEditorNodeMoved with EditorNodeMoved, and ValidateTemplateParameters with
 * TemplateParametersValidationRequested, so changing one argument type touches both members.
 */
using System;
using System.Collections.Generic;
using App.Diagrams;
using EditorEvents;
using EditorContracts;
using SelectScopeViewModels;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.Products.Wall.Editor.Nodes;
using MeldaZa.Products.Wall.Editor.Stiffeners;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using WallDefinitions;

namespace EditorSupport
{
    internal interface IWallEditorEvents
    {
        event EventHandler<ViewEvents.FilePathEventArgs> LoadProjectRequested;

        event EventHandler<ViewEvents.ModelChangedEventArgs> ProjectLoaded;

        event EventHandler<GridLinesChangedEventArgs> GridSelectionChanged;

        event EventHandler<SlabTypeChangedEventArgs> SlabSelectionChanged;

        event EventHandler EnableSelectionModeRequested;

        event EventHandler<ViewEvents.ToolEventArgs> ToggleToolRequested;

        event EventHandler<EventArgs> SelectGridLineToolEnabled;

        event EventHandler EditorSlabsSelectionChanged;

        event EventHandler EditorNodesSelectionChanged;

        event EventHandler<AddNodesEventArgs> MultipleNodesParametersChanged;

        event EventHandler DefinitionsChanged;

        event EventHandler SettingsChanged;

        event EventHandler AnalyticalModelRefreshRequested;

        event EventHandler<EventArgs> DeleteSelectedObjectsRequested;

        event EventHandler EditorLinearObjectMoved;

        event EventHandler EditorNodeMoved;

        event EventHandler<ViewEvents.InvalidateLoadsEventArgs> EditorStiffenersSelectionChanged;

        event EventHandler EditorSelectionChanged;

        event EventHandler<ViewEvents.ScopeEventArgs> ActivateScopeRequested;

        event EventHandler<StiffenerDefinitionEventArgs> StiffenerSelectionChanged;

        event EventHandler SolverProcessingCompleted;

        event EventHandler<ValidationEventArgs2> TemplateParametersValidationRequested;

        event EventHandler<ViewEvents.ResultEventArgs> AskForSaveIfChangesArePresentRequested;

        /// <summary>
        /// The unqualified ToolEventArgs resolves through the usings and need not be the same type
        /// as the ViewEvents.ToolEventArgs used by ToggleToolRequested.
        /// </summary>
        event EventHandler<ToolEventArgs> SelectToolActivationRequested;

        bool IsSelectToolEnabled { get; set; }

        void ApplyProjectSettings(ProjectSettings settings);

        void NotifyStatus(bool isBusy, string message);

        /// <summary>
        /// Callers that omit refreshScope pass false. forceCreate has no default, so every caller
        /// must give it.
        /// </summary>
        void RefreshFromStorage(WallStorageModel storageModel, bool forceCreate, bool refreshScope = false);

        void SelectGridLines(IReadOnlyList<GridLineModel> gridLines);

        void ClearSelection();

        void ShowContextMenu(IEditorTool tool);

        void UpdateDefinitionsView();

        void ApplyPlateDefinition(PlateDefinitionModel plateDefinition, ShapeType shapeType);

        void RefreshToolbar();

        void OnEditorSelectionChanged();

        /// <summary>
        /// Takes the node pattern type, how many nodes to place and the spacing between them.
        /// </summary>
        void ChangeMultipleNodes(MultipleNodesType multipleNodesType, int numberOfNodes, double multipleNodesSpacing);

        void RefreshSlabs();

        void ExitSelectionMode();

        void HandleSlabSelection(ScopeActivationParameters parameters);

        void RebuildAnalyticalModel();

        void ClearDefinitions();

        void OnEditorNodesSelectionChanged();

        void NotifyDefinitionsChanged();

        void InvalidateLoads(ViewEvents.InvalidateLoadsEventArgs e);

        void OnEditorNodeMoved();

        /// <summary>
        /// Takes the stiffener definition and an extended section type together in one call.
        /// </summary>
        void AssignMaterialToStiffeners(StiffenerDefinitionModel stiffenerDefinition, StiffenerSectionTypeExt stiffenerSectionTypeExt);

        void OnSolverProcessingCompleted();

        void ValidateTemplateParameters(ValidationEventArgs2 e);

        /// <summary>
        /// The result is nullable, so callers must handle null as a third outcome besides true and
        /// false.
        /// </summary>
        bool? IsSaveConfirmed();
    }
}
