/*
 * Node assignments that copy, compare, refresh their dictionary while returning a bool, and clone.
 */
namespace MeldaZa.CoreAssets.GUI.Framework.Model.Infrastructure
{
	public interface INodeAssignments
	{
		void CopyFrom(INodeAssignments nodeAssignments);

		bool Equals(INodeAssignments nodeAssignments);

		bool UpdateDictionary();

		INodeAssignments Clone();
	}
}
