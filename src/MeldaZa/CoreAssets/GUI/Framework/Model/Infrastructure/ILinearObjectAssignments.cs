/*
 * Assignments of a linear object that can be copied from and compared with another.
 */
namespace MeldaZa.CoreAssets.GUI.Framework.Model.Infrastructure
{
	public interface ILinearObjectAssignments
	{
		void CopyFrom(ILinearObjectAssignments linearObjectAssignments);

		bool Equals(ILinearObjectAssignments linearObjectAssignments);
	}
}
