/*
 * Pushes the editor's current selection into the load editors. Selected nodes go to the point load
 * validator, linear objects to the linear load validator, and slabs to both the area load context
 * and the area load validator. For each kind, when the selection state's OnlySelected flag is set,
 * the selected objects are passed with the caller's force and notify values. Otherwise an empty
 * list is passed with force and notify both true.
 */
using System.Collections.Generic;
using System.Linq;
using MeldaZa.Products.Wall.Editor.Select.Core;
using MeldaZa.Products.Wall.Model.Entities;

namespace SelectScopeViewModels
{
    internal sealed class SelectionSynchronizer : SelectStateInvalidator
    {
        private readonly PointLoadContexts.ILoadValidator loadValidator;
        private readonly LinearLoadEditing.ILinearLoadValidatable linearLoadValidatable;
        private readonly App.Diagrams.AreaLoadEditorContext areaLoadEditorContext;
        private readonly Gui.Wall.Selection.IValidatable areaLoadValidatable;

        public SelectionSynchronizer(PointLoadContexts.ILoadValidator loadValidator, LinearLoadEditing.ILinearLoadValidatable linearLoadValidatable, App.Diagrams.AreaLoadEditorContext areaLoadEditorContext, Gui.Wall.Selection.IValidatable areaLoadValidatable)
        {
            this.loadValidator = loadValidator;
            this.linearLoadValidatable = linearLoadValidatable;
            this.areaLoadEditorContext = areaLoadEditorContext;
            this.areaLoadValidatable = areaLoadValidatable;
        }

        public void SynchronizeSelection(App.Diagrams.EditorContext2 editorContext, bool force = false, bool notify = true)
        {
            // A null context throws ArgumentNullException before any editor is touched.
            if (editorContext == null)
            {
                throw new System.ArgumentNullException("editorContext");
            }
            SelectionManager selection = editorContext.Selection;
            if (selection.State.Nodes.OnlySelected)
            {
                // ToList copies the selected objects into a new list for the validator.
                this.loadValidator.UpdateSelection(selection.Nodes.SelectedObjects.ToList<NodeModel>(), force, notify);
            }
            else
            {
                this.loadValidator.UpdateSelection(new List<NodeModel>(), true, true);
            }
            if (selection.State.LinearObjects.OnlySelected)
            {
                this.linearLoadValidatable.UpdateSelection(selection.LinearObjects.SelectedObjects.ToList<LinearObjectModel>(), force, notify);
            }
            else
            {
                this.linearLoadValidatable.UpdateSelection(new List<LinearObjectModel>(), true, true);
            }
            // Slabs feed two receivers, and the same branch choice applies to both.
            if (selection.State.Slabs.OnlySelected)
            {
                this.areaLoadEditorContext.UpdateSelection(selection.Slabs.SelectedObjects.ToList<ShapeModel>(), force, notify);
                this.areaLoadValidatable.UpdateSelection(selection.Slabs.SelectedObjects.ToList<ShapeModel>(), force, notify);
                // Returning here skips the empty-list updates below.
                return;
            }
            this.areaLoadEditorContext.UpdateSelection(new List<ShapeModel>(), true, true);
            this.areaLoadValidatable.UpdateSelection(new List<ShapeModel>(), true, true);
        }
    }
}
