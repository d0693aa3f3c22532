/*
 * Builds assignment objects for a shape, node or linear object; every factory method also takes
 * the current undo manager, which the caller supplies.
 */
using MeldaZa.CoreAssets.GUI.Framework.Model.Entities;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;

namespace MeldaZa.CoreAssets.GUI.Framework.Model.Infrastructure
{
	public interface IAssignmentsFactory
	{
		IShapeAssignments CreateShapeAssignments(IUndoManager currentUndoManager, ShapeDataModel shape);

		INodeAssignments CreateNodeAssignments(IUndoManager currentUndoManager, NodeModel node);

		ILinearObjectAssignments CreateLinearObjectAssignments(IUndoManager currentUndoManager, LinearObject linearObject);
	}
}
