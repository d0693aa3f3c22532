/*
 * Linear object assignments with settable support and stiffener definitions and a read-only list
 * of uniform line load assignments.
 */
using System.Collections.Generic;
using MeldaZa.Products.Wall.Model.Entities.Assignments;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace Wall.Assignments
{
    internal interface ILinearObjectAssignmentsModel : MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments.ILinearObjectAssignments
    {
        SupportDefinitionModel SupportDefinition
        {
            get;
            set;
        }

        StiffenerDefinitionModel StiffenerDefinition
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike the two definitions, the loads are exposed read-only, so this contract cannot add
        /// one.
        /// </summary>
        IReadOnlyList<UniformLineLoadAssignmentModel> UniformLineLoadsAssignments
        {
            get;
        }
    }
}
