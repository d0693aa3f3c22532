using App.Diagrams;
using SelectScopeViewModels;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using System.Linq;

namespace MeldaZa.Products.Wall.Model
{
	/// <summary>
	/// Wall model utility methods that work on the editor selection.
	/// </summary>
	internal static partial class WallModelHelper
	{
		/// <summary>
		/// Removes the selected slabs, nodes and linear objects from the model and refreshes the editor.
		/// </summary>
		/// <param name="editorContext">Editor context.</param>
		/// <param name="invalidator">Selection state invalidator.</param>
		public static void RemoveSelectedObjects(EditorContext2 editorContext,
			SelectStateInvalidator invalidator)
		{
			var selection = editorContext.Selection;
			var projectContext = editorContext.ProjectContext;
			// Objects are removed before the selection and temporary assignments are cleared.
			// Geometry is regenerated before the snapping cache refreshes, so snapping only sees
			// the remaining objects.
			projectContext.Model.Shapes.RemoveItems(selection.Slabs.SelectedObjects);
			projectContext.Model.Nodes.RemoveItems(selection.Nodes.SelectedObjects.ToHashSet());
			projectContext.Model.LinearObjects.RemoveItems(selection.LinearObjects.SelectedObjects.ToHashSet());
			selection.TryClearSelection();
			selection.State.UpdateSelection();
			projectContext.TemporaryAssignments.ClearAll();
			invalidator.SynchronizeSelection(editorContext, false, true);
			editorContext.ModelContext.Geometry.RebuildGeometries();
			editorContext.SnappingCache.UpdateFromModelArgs(projectContext);
		}
	}
}
