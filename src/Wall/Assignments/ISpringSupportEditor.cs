/*
 * Node assignments with settable spring and support definitions and a read-only list of point load
 * assignments.
 */
using System.Collections.Generic;
using MeldaZa.Products.Wall.Model.Entities.Assignments;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace Wall.Assignments
{
    internal interface ISpringSupportEditor : MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments.INodeAssignments
    {
        SpringDefinitionModel SpringDefinition
        {
            get;
            set;
        }

        SupportDefinitionModel SupportDefinition
        {
            get;
            set;
        }

        /// <summary>
        /// The point loads can only be read through this contract, not changed.
        /// </summary>
        IReadOnlyList<PointLoadAssignmentModel> PointLoadsAssignments
        {
            get;
        }
    }
}
