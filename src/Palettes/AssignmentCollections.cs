/*
 * Keeps the current definition assignments in five dictionaries: plates, stiffeners, node
 * supports, node springs and stiffener supports. The properties return the live dictionaries, so
 * callers add and remove entries directly. ClearAll empties all five at once.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;

namespace Palettes
{
    public sealed class AssignmentCollections
    {
        /// <summary>
        /// Keyed by an int id. Assigning a second definition to the same key through the indexer
        /// replaces the first, while Add throws.
        /// </summary>
        private readonly Dictionary<int, IPlateDefinition> _plateAssignments =
            new Dictionary<int, IPlateDefinition>();

        /// <summary>
        /// This is the only map keyed by the linear object itself rather than an int, so lookups
        /// use ILinearObject equality, which is by reference unless the type overrides it.
        /// </summary>
        private readonly Dictionary<ILinearObject, IStiffenerDefinition> _stiffenerAssignments =
            new Dictionary<ILinearObject, IStiffenerDefinition>();

        private readonly Dictionary<int, ISupportDefinition> _nodeSupportAssignments =
            new Dictionary<int, ISupportDefinition>();

        private readonly Dictionary<int, ISpringDefinition> _nodeSpringsAssignments =
            new Dictionary<int, ISpringDefinition>();

        private readonly Dictionary<int, ISupportDefinition> _stiffenerSupportAssignments =
            new Dictionary<int, ISupportDefinition>();

        public Dictionary<int, IPlateDefinition> PlateAssignments => _plateAssignments;

        public Dictionary<ILinearObject, IStiffenerDefinition> StiffenerAssignments => _stiffenerAssignments;

        public Dictionary<int, ISupportDefinition> NodeSupportAssignments => _nodeSupportAssignments;

        public Dictionary<int, ISpringDefinition> NodeSpringsAssignments => _nodeSpringsAssignments;

        public Dictionary<int, ISupportDefinition> StiffenerSupportAssignments => _stiffenerSupportAssignments;

        public void ClearAll()
        {
            PlateAssignments.Clear();
            StiffenerAssignments.Clear();
            NodeSupportAssignments.Clear();
            NodeSpringsAssignments.Clear();
            StiffenerSupportAssignments.Clear();
        }
    }
}
