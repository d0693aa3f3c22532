/*
 * Extends the storage uniform line load assignment with a settable reference to a load case
 * definition model.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;

using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace Wall.Assignments
{
    internal interface IUniformLineLoadAssignmentModel : IUniformLineLoadAssignment
    {
        LoadCaseDefinitionModel LoadCaseDefinition
        {
            get;
            set;
        }
    }
}
