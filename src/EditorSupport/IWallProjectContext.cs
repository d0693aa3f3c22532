/*
 * Holds the loaded project: the current WallModel, file paths, template results, temporary
 * definition assignments and the undo manager, with property-change notification. Model is
 * get-only, so a new model goes in through TryReplaceModel, whose bool result callers must check.
 * ModelChanging and ModelChanged share one argument type. IsChangingModel is read-only, while
 * IsChangingModelExtended is settable.
 */
using System;
using System.ComponentModel;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.Products.Wall.Model;
using TemplateResults;

namespace EditorSupport
{
    internal interface IWallProjectContext : INotifyPropertyChanged
    {
        event EventHandler<ModelChangedEventArgs> ModelChanged;

        event EventHandler<ModelChangedEventArgs> ModelChanging;

        WallModel Model { get; }

        TemplateRunResult TemplateExecutionResult { get; set; }

        string CurrentlyLoadedFilePath { get; set; }

        string CurrentProjectFileName { get; set; }

        bool IsProjectLoaded { get; }

        string CurrentlyImportedFilePath { get; set; }

        DefinitionAssignments TemporaryAssignments { get; }

        bool IsChangingModel { get; }

        bool IsChangingModelExtended { get; set; }

        IUndoManager UndoManager { get; }

        bool IsUpdatingDefinitions { get; set; }

        string BuildProjectTitle();

        bool CanSaveProject();

        bool TryReplaceModel(WallModel model, bool force);
    }
}
