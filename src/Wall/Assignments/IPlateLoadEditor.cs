/*
 * Plate assignments with a settable plate definition and read-only lists of uniform and linear
 * area load assignments.
 */
using System.Collections.Generic;
using MeldaZa.Products.Wall.Model.Entities.Assignments;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace Wall.Assignments
{
    internal interface IPlateLoadEditor : MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments.IPlateAssignments
    {
        /// <summary>
        /// Neither load list can be changed through this contract, only read.
        /// </summary>
        IReadOnlyList<UniformAreaLoadAssignmentModel> UniformAreaLoads
        {
            get;
        }

        IReadOnlyList<LinearAreaLoadAssignmentModel> LinearAreaLoads
        {
            get;
        }

        PlateDefinitionModel PlateDefinition
        {
            get;
            set;
        }
    }
}
