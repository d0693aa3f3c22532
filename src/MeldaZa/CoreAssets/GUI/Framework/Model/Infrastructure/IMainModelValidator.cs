/*
 * Validates the model and its constraints, and says whether removing nodes may also remove shapes.
 */
namespace MeldaZa.CoreAssets.GUI.Framework.Model.Infrastructure
{
	public interface IMainModelValidator
	{
		ModelValidationResult ValidateModel();

		bool CheckIfShapesRemovalWhenRemovingNodesIsAllowed();

		ModelValidationResult CheckModelConstraints();
	}
}
