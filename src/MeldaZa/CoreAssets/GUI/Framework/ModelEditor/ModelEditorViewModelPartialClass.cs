using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.GUI.Framework.Model.Entities;
using MeldaZa.CoreAssets.GUI.Framework.ModelEditor.Infrastructure;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using CoreUtilities;

namespace MeldaZa.CoreAssets.GUI.Framework.ModelEditor
{
    /// <summary>
    /// Contains regions and methods of <see cref="ModelEditorViewModel"/>, that are not used in <c>base</c> project.
    /// </summary>
    public static class ModelEditorViewModelPartialClass
    {
        #region Methods.Public.GridLines

        /// <summary>
        /// Selects <paramref name="gridLineDefinitions"/> and adds them to <paramref name="selectedGridLines"/>.
        /// <br />If any grid line was selected, calls <paramref name="selectGridLines"/>.
        /// <br /><b>All parameters must be non-null.</b>
        /// </summary>
        /// <param name="gridLineDefinitions">The grid lines to select.</param>
        /// <param name="view">The view, that should interact with the grid line visualizer.</param>
        /// <param name="selectedGridLines">The selected grid lines to add <paramref name="gridLineDefinitions"/> to.</param>
        /// <param name="selectGridLines">The action to execute after grid lines were selected.</param>
        public static void SelectGridLines(
            IEnumerable<GridLineDefinitionModel> gridLineDefinitions,
            IModelEditorView view,
            HashSet<GridLineDefinitionModel> selectedGridLines,
            Action selectGridLines)
        {
            // The guards run before the bulk update is opened, so a null argument throws without
            // starting one.
            Guard.RequireNotNull(gridLineDefinitions, nameof(gridLineDefinitions), Component.GUIFramework, "{DAD57B2E-D31F-41A0-9C7B-B6FC43A40D63}");
            Guard.RequireNotNull(view, nameof(view), Component.GUIFramework, "{B0F61F31-C077-4BC5-92B0-274BBEE69EF6}");
            Guard.RequireNotNull(selectedGridLines, nameof(selectedGridLines), Component.GUIFramework, "{26F15FA4-3AA4-47A5-995A-7DBA5421AC8A}");
            Guard.RequireNotNull(selectGridLines, nameof(selectGridLines), Component.GUIFramework, "{5F819B2F-C634-4451-801A-C4A61A2D9DED}");

            // Disposing the handle ends the bulk update even if the callback throws, and
            // selectGridLines runs inside it, so whatever it changes in the view is applied as one
            // update rather than one per line.
            using (view.ModelVisualizationControl.TransparencySorter.BeginBulkUpdate())
            {
                // The flag stays false when the input is empty or every line was already selected,
                // and then selectGridLines is not called.
                var selectingHappened = false;

                foreach (GridLineDefinitionModel gridLineDefinition in gridLineDefinitions)
                {
                    // HashSet.Add returns false for a line already in the set, so duplicates in
                    // the input or lines selected earlier do not count as a change.
                    if (!selectedGridLines.Add(gridLineDefinition))
                        continue;

                    // One new line is enough to call selectGridLines once; it is never called once
                    // per line.
                    selectingHappened = true;
                }

                if (selectingHappened)
                    selectGridLines();
            }
        }

        /// <summary>
        /// Deselects <paramref name="gridLineDefinitions"/> and removes them from <paramref name="selectedGridLines"/>.
        /// <br />If any grid line was deselected, calls <paramref name="selectGridLines"/>.
        /// <br /><b>All parameters must be non-null.</b>
        /// </summary>
        /// <param name="gridLineDefinitions">The grid lines to deselect.</param>
        /// <param name="selectedGridLines">The selected grid lines to remove <paramref name="gridLineDefinitions"/> from.</param>
        /// <param name="selectGridLines">The action to execute after grid lines were deselected.</param>
        public static void DeselectGridLines(
            IEnumerable<GridLineDefinitionModel> gridLineDefinitions,
            HashSet<GridLineDefinitionModel> selectedGridLines,
            Action selectGridLines)
        {
            // Unlike selecting, this method takes no view and opens no bulk update, so
            // selectGridLines runs outside one.
            Guard.RequireNotNull(gridLineDefinitions, nameof(gridLineDefinitions), Component.GUIFramework, "{40A055BD-224B-4B1E-89E6-FAB905A7E20A}");
            Guard.RequireNotNull(selectedGridLines, nameof(selectedGridLines), Component.GUIFramework, "{04629BB0-C998-48F5-BA2D-657F93DE2523}");
            Guard.RequireNotNull(selectGridLines, nameof(selectGridLines), Component.GUIFramework, "{E51DF403-A00C-4DB0-9B3A-F997F68FEDA4}");

            // The flag stays false when the input is empty or none of the lines were selected, and
            // then selectGridLines is not called.
            var deselectingHappened = false;

            foreach (GridLineDefinitionModel gridLineDefinition in gridLineDefinitions)
            {
                // HashSet.Remove returns false for a line not in the set, so repeated or
                // unselected lines do not count as a change.
                if (!selectedGridLines.Remove(gridLineDefinition))
                    continue;

                deselectingHappened = true;
            }

            if (deselectingHappened)
                selectGridLines();
        }

        /// <summary>
        /// Gets center point of grid line <paramref name="gridLineDefinition"/> constructed by <paramref name="gridLineAnnotationDrawingResults"/>.
        /// <br />If <paramref name="gridLineDefinition"/> does not have a <see cref="GridLineDefinitionModel.Label"/> returns <see langword="null"/>.
        /// <br /><b>All parameters must be non-null.</b>
        /// </summary>
        /// <param name="gridLineDefinition">The definition of the grid line to return center position of.</param>
        /// <param name="gridLineAnnotationDrawingResults">The grid line annotation drawing results to analyze.</param>
        /// <returns>The drawn annotation center position of <paramref name="gridLineDefinition"/> or <see langword="null"/>, if <paramref name="gridLineDefinition"/> does not have a <see cref="GridLineDefinitionModel.Label"/>.</returns>
        public static Point3D? GetExistingGridLineAnnotationCenterPoint(
            GridLineDefinitionModel gridLineDefinition,
            HashSet<IAnnotationDrawingResult> gridLineAnnotationDrawingResults)
        {
            Guard.RequireNotNull(gridLineDefinition, nameof(gridLineDefinition), Component.GUIFramework, "{25F75795-6F0C-4603-870E-F4C32BC4E265}");
            Guard.RequireNotNull(gridLineAnnotationDrawingResults, nameof(gridLineAnnotationDrawingResults), Component.GUIFramework, "{CD58F666-4AEE-40B7-81F0-F2E18DF6461D}");

            // A label that is null, empty or only white space yields null without looking at the
            // drawing results.
            if (string.IsNullOrWhiteSpace(gridLineDefinition.Label))
                return null;

            // First throws InvalidOperationException when no drawn annotation has text equal to
            // the label, so a labelled line must already have its annotation drawn. Matching is by
            // text alone, so when two annotations share the label, the first one enumerated wins,
            // and HashSet order is not defined.
            return
                gridLineAnnotationDrawingResults
                .First(item => item.Text == gridLineDefinition.Label)
                .Position;
        }

        #endregion Methods.Public.GridLines

        #region Methods.Public.ShapeDataModelDrawing

        /// <summary>
        /// Draws every <paramref name="shapes"/> item by calling <paramref name="drawShape"/>.
        /// <br /><b>All parameters must be non-null.</b>
        /// </summary>
        /// <param name="shapes">The shapes to draw.</param>
        /// <param name="view">The view, that should interact with the drawing.</param>
        /// <param name="drawShape">The action to execute for drawing every <paramref name="shapes"/> item.</param>
        public static void DrawShapes(IReadOnlyList<ShapeDataModel> shapes, IModelEditorView view, Action<ShapeDataModel> drawShape)
        {
            Guard.RequireNotNull(shapes, nameof(shapes), Component.GUIFramework, "{B520BE0B-BB1E-458E-86F4-FCDC38F211E2}");
            Guard.RequireNotNull(view, nameof(view), Component.GUIFramework, "{936577FC-0210-4F27-926C-E7E5305DDDC7}");
            Guard.RequireNotNull(drawShape, nameof(drawShape), Component.GUIFramework, "{2D04E6B3-4660-4555-A3DF-BD11A0A9504D}");

            // All shapes are drawn inside one bulk update, which is ended on dispose even if
            // drawShape throws partway, leaving the shapes drawn so far in place. An empty list
            // opens and closes an empty update.
            using (view.ModelVisualizationControl.TransparencySorter.BeginBulkUpdate())
            {
                foreach (ShapeDataModel shape in shapes)
                    drawShape(shape);
            }
        }

        /// <summary>
        /// Draws every <paramref name="shapes"/> item with its nodes by calling <paramref name="drawShapeWithNodes"/>.
        /// <br /><b>All parameters must be non-null.</b>
        /// </summary>
        /// <param name="shapes">The shapes to draw.</param>
        /// <param name="view">The view, that should interact with the drawing.</param>
        /// <param name="drawShapeWithNodes">The action to execute for drawing the <paramref name="shapes"/> items.</param>
        public static void DrawShapesWithNodes(
            IReadOnlyList<ShapeDataModel> shapes,
            IModelEditorView view,
            Action<ShapeDataModel> drawShapeWithNodes)
        {
            Guard.RequireNotNull(shapes, nameof(shapes), Component.GUIFramework, "{F1D36FD4-C093-4ABF-8C5E-A129074BC803}");
            Guard.RequireNotNull(view, nameof(view), Component.GUIFramework, "{FF2C13AA-E28E-4297-892F-BD7482CCB648}");
            Guard.RequireNotNull(drawShapeWithNodes, nameof(drawShapeWithNodes), Component.GUIFramework, "{06B9FAC2-ACF0-4943-A3EB-33F155831EE9}");

            // All shapes are drawn inside one bulk update, which is ended on dispose even if the
            // callback throws partway.
            using (view.ModelVisualizationControl.TransparencySorter.BeginBulkUpdate())
            {
                foreach (ShapeDataModel shape in shapes)
                    drawShapeWithNodes(shape);
            }
        }

        /// <summary>
        /// Draws every <paramref name="shapes"/> item without its surface by calling <paramref name="drawShapeWithoutSurface"/>.
        /// <br /><b>All parameters must be non-null.</b>
        /// </summary>
        /// <param name="shapes">The shapes to draw.</param>
        /// <param name="view">The view, that should interact with the drawing.</param>
        /// <param name="drawShapeWithoutSurface">The action to execute for drawing the <paramref name="shapes"/> items.</param>
        public static void DrawShapesWithoutSurfaces(
            IReadOnlyList<ShapeDataModel> shapes,
            IModelEditorView view,
            Action<ShapeDataModel> drawShapeWithoutSurface)
        {
            Guard.RequireNotNull(shapes, nameof(shapes), Component.GUIFramework, "{69DE484B-062B-41C3-B4B9-0EA1C6E4E8E0}");
            Guard.RequireNotNull(view, nameof(view), Component.GUIFramework, "{92AF4866-4A73-44C7-A477-D6456AAE0E84}");
            Guard.RequireNotNull(drawShapeWithoutSurface, nameof(drawShapeWithoutSurface), Component.GUIFramework, "{CD339E23-021C-4595-8B91-C95C9DA12B59}");

            // All shapes are drawn inside one bulk update, which is ended on dispose even if the
            // callback throws partway.
            using (view.ModelVisualizationControl.TransparencySorter.BeginBulkUpdate())
            {
                foreach (ShapeDataModel shape in shapes)
                    drawShapeWithoutSurface(shape);
            }
        }

        #endregion Methods.Public.ShapeDataModelDrawing

        #region Methods.Public.Clearing

        /// <summary>
        /// Removes <paramref name="shapeDataModel"/> from view.
        /// <br /><b>All parameters must be non-null.</b>
        /// </summary>
        /// <param name="shapeDataModel">The shape to remove.</param>
        /// <param name="view">The view, that should interact with the drawing.</param>
        /// <param name="removeFromView">The action to execute for removing <paramref name="shapeDataModel"/> from view.</param>
        public static void RemoveFromView(ShapeDataModel shapeDataModel, IModelEditorView view, Action<ShapeDataModel> removeFromView)
        {
            // The name passed to the guard is the type name ShapeDataModel, not the parameter
            // name.
            Guard.RequireNotNull(shapeDataModel, nameof(ShapeDataModel), Component.GUIFramework, "{C3E0EFE1-AA62-4F5D-96F3-F51F64E01ECB}");
            Guard.RequireNotNull(view, nameof(view), Component.GUIFramework, "{E81F2FA9-F2CA-41C5-9187-E5C5A5CAA16F}");
            Guard.RequireNotNull(removeFromView, nameof(removeFromView), Component.GUIFramework, "{2C446951-7E75-4590-B562-9E356A3198DA}");

            // Even a single removal is wrapped in a bulk update, so the view receives it the same
            // way as a batch.
            using (view.ModelVisualizationControl.TransparencySorter.BeginBulkUpdate())
                removeFromView(shapeDataModel);
        }

        /// <summary>
        /// Removes additional shape <paramref name="shapeDataModel"/> indicator from view.
        /// <br /><b>All parameters must be non-null.</b>
        /// </summary>
        /// <param name="shapeDataModel">The shape with additional figure to remove.</param>
        /// <param name="view">The view, that should interact with the drawing.</param>
        /// <param name="removeAdditionalFigureFromView">The action to execute for removing additonal <paramref name="shapeDataModel"/> from view.</param>
        public static void RemoveAdditionalFigureFromView(
            ShapeDataModel shapeDataModel,
            IModelEditorView view,
            Action<ShapeDataModel> removeAdditionalFigureFromView)
        {
            // The name passed to the guard is the type name ShapeDataModel, not the parameter
            // name.
            Guard.RequireNotNull(shapeDataModel, nameof(ShapeDataModel), Component.GUIFramework, "{C9CF485A-1FE4-486D-8B40-7BADB3996054}");
            Guard.RequireNotNull(view, nameof(view), Component.GUIFramework, "{7020710E-4E3C-43B5-9F9B-D5069FDCC143}");
            Guard.RequireNotNull(removeAdditionalFigureFromView, nameof(removeAdditionalFigureFromView), Component.GUIFramework, "{00539A13-E378-4B92-A2DC-7F1C59A23CAB}");

            // Even a single removal is wrapped in a bulk update, so the view receives it the same
            // way as a batch.
            using (view.ModelVisualizationControl.TransparencySorter.BeginBulkUpdate())
                removeAdditionalFigureFromView(shapeDataModel);
        }

        /// <summary>
        /// Removes every <paramref name="shapes"/> item from <paramref name="view"/>.
        /// <br /><b>All parameters must be non-null.</b>
        /// </summary>
        /// <param name="shapes">The shapes to remove.</param>
        /// <param name="view">The view, that should interact with the drawing.</param>
        /// <param name="removeFromView">The action to execute for removing <paramref name="shapes"/> from view.</param>
        public static void RemoveFromView(IEnumerable<ShapeDataModel> shapes, IModelEditorView view, Action<ShapeDataModel> removeFromView)
        {
            Guard.RequireNotNull(shapes, nameof(shapes), Component.GUIFramework, "{5FFB2965-BD40-4DC3-B324-CEF1A7413465}");
            Guard.RequireNotNull(view, nameof(view), Component.GUIFramework, "{1FA7057B-96A7-4FAC-B775-E06FAC45649D}");
            Guard.RequireNotNull(removeFromView, nameof(removeFromView), Component.GUIFramework, "{25B00C29-F76C-4FFA-A574-7BD301A97E4C}");

            // A sequence that is not already a list is copied once here, so a lazy query is fully
            // evaluated before the bulk update opens. The loop then runs over this copy, not over
            // a query that might change while shapes are being removed.
            var shapeIndexableList = shapes as IList<ShapeDataModel> ?? shapes.ToList();

            // All removals happen inside one bulk update, which is ended on dispose even if a
            // removal throws partway.
            using (view.ModelVisualizationControl.TransparencySorter.BeginBulkUpdate())
            {
                foreach (ShapeDataModel shape in shapeIndexableList)
                    removeFromView(shape);
            }
        }

        /// <summary>
        /// Removes additional figure indicators of every <paramref name="shapes"/> item from <paramref name="view"/>.
        /// <br /><b>All parameters must be non-null.</b>
        /// </summary>
        /// <param name="shapes">The items to remove.</param>
        /// <param name="view">The view, that should interact with the drawing.</param>
        /// <param name="removeAdditionalFigureFromView">The action to execute for removing additional figures of <paramref name="shapes"/> from view.</param>
        public static void RemoveAdditionalFiguresFromView(
            IEnumerable<ShapeDataModel> shapes,
            IModelEditorView view,
            Action<ShapeDataModel> removeAdditionalFigureFromView)
        {
            Guard.RequireNotNull(shapes, nameof(shapes), Component.GUIFramework, "{DA7BA48C-8CD4-41CC-8514-6E6D5A9A9AD8}");
            Guard.RequireNotNull(view, nameof(view), Component.GUIFramework, "{0931A866-9335-49D5-8967-A40FEF1D6521}");
            Guard.RequireNotNull(removeAdditionalFigureFromView, nameof(removeAdditionalFigureFromView), Component.GUIFramework, "{7D207495-60F0-40B6-8B68-96C84D4D4F05}");

            // A sequence that is not already a list is copied once here, so a lazy query is fully
            // evaluated before the bulk update opens.
            var shapeIndexableList = shapes as IList<ShapeDataModel> ?? shapes.ToList();

            // All removals happen inside one bulk update, which is ended on dispose even if a
            // removal throws partway.
            using (view.ModelVisualizationControl.TransparencySorter.BeginBulkUpdate())
            {
                foreach (ShapeDataModel shape in shapeIndexableList)
                    removeAdditionalFigureFromView(shape);
            }
        }

        #endregion Methods.Public.Clearing

        #region Methods.Public.Selecting

        /// <summary>
        /// Selects every <paramref name="shape"/> item by calling <paramref name="selectShape"/>.
        /// <br /><b>All parameters must be non-null.</b>
        /// </summary>
        /// <param name="shape">The items to select.</param>
        /// <param name="view">The view, that should interact with the section selection highlight.</param>
        /// <param name="selectShape">The action that will select <paramref name="shape"/> in current tab.</param>
        public static void SelectShapes(IEnumerable<ShapeDataModel> shape, IModelEditorView view, Action<ShapeDataModel> selectShape)
        {
            Guard.RequireNotNull(shape, nameof(shape), Component.GUIFramework, "{AFD522F4-8856-469A-B03D-480E7341333D}");
            Guard.RequireNotNull(view, nameof(view), Component.GUIFramework, "{CD9016A0-2317-4943-8F63-6AA4C2AC624E}");
            Guard.RequireNotNull(selectShape, nameof(selectShape), Component.GUIFramework, "{B2CD5607-2C31-4642-B90C-EAD17A83BB1D}");

            // Unlike removal, the sequence is enumerated directly, so a lazy query is evaluated
            // while the bulk update is open.
            using (view.ModelVisualizationControl.TransparencySorter.BeginBulkUpdate())
            {
                foreach (ShapeDataModel item in shape)
                    selectShape(item);
            }
        }
        #endregion Methods.Public.Selecting
    }
}
