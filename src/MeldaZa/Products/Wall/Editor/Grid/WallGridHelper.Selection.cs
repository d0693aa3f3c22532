/*
 * Removes chosen grid lines from the model as one undoable action, reorders the remaining grid
 * lines, and then clears the grid selection and reports the empty selection.
 */
using GeometryCalculations;
using App.Diagrams;
using EditorSupport;
using MeldaZa.CoreAssets.AppManager.Wall.Helpers;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.GUI.Framework.Collections;

namespace MeldaZa.Products.Wall.Editor.Grid
{
    static partial class WallGridHelper
    {
        public static bool DeleteGridLines(EditorContext2 context, IWallEditorEvents editorEvents, EditorService editorService,
            IList<GridLineModel> removedGrids)
        {
            // An empty list changes nothing and reports false.
            if (!removedGrids.Any())
            {
                return false;
            }
            // Suppresses the refresh of the last selection while the lines are removed. The flag
            // is set back to false after the undoable action.
            context.Selection.Grid.DisableLastSelectionRefresh = true;
            // Only the first removed line decides the orientation flag. That flag is used both to
            // clear the selection cache and to reorder the lines.
            var isUpdatePerpendicularLines = removedGrids.First().IsHorizontal;
            editorService.RunUndoableAction(() =>
            {
                context.Selection.Grid.ClearSelectionCache(isUpdatePerpendicularLines);
                context.ProjectContext.Model.GridLines.RemoveItems(removedGrids);
                UpdateGridLineOrder(context.ProjectContext.Model, isUpdatePerpendicularLines);
            });
            context.Selection.Grid.DisableLastSelectionRefresh = false;
            context.Selection.Grid.ClearSelection();
            // The empty list tells listeners that no grid line is selected any more.
            editorEvents.SelectGridLines(new List<GridLineModel>());
            return true;
        }
    }
}
