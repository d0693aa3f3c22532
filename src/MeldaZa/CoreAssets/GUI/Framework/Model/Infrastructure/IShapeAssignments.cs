/*
 * Undoable shape assignments that copy from and compare with others, and refresh a dictionary
 * while returning a bool.
 */
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;

namespace MeldaZa.CoreAssets.GUI.Framework.Model.Infrastructure
{
	public interface IShapeAssignments : IUndoable
	{
		void CopyFrom(IShapeAssignments shapeAssignments);

		bool Equals(IShapeAssignments shapeAssignments);

		bool UpdateDictionary();
	}
}
