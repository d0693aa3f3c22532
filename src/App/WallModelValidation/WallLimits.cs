/*
 * Supplies the fixed capacity limits of a wall model through the IWallLimits interface: counts of
 * grid lines, definitions of each kind, load cases and combinations, nodes, plates, stiffeners,
 * generated nodes and circle segments. Every value is fixed here except the load-combination
 * total, which is read from WallGlobalInfo. The class keeps no state, so the shared Instance
 * serves all callers.
 */
using System.Collections.Generic;

namespace App.WallModelValidation
{
    internal sealed class WallLimits : MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.IWallLimits
    {
        public static WallLimits Instance { get; } = new WallLimits();public int GridLinesPerDirection
        {
            get
            {
                return 100;
            }
        }
        public int PlateDefinitions
        {
            get
            {
                // The same 255 is returned by every definition-count limit from here through
                // SpringDefinitions.
                return 255;
            }
        }
        public int StiffenerDefinitions
        {
            get
            {
                return 255;
            }
        }
        public int ConcreteDefinitions
        {
            get
            {
                return 255;
            }
        }
        public int ReinforcementDefinitions
        {
            get
            {
                return 255;
            }
        }
        public int PlateCrackingCoefficientDefinitions
        {
            get
            {
                return 255;
            }
        }
        public int StiffenerCrackingCoefficientDefinitions
        {
            get
            {
                return 255;
            }
        }
        public int PlateDesignCriteriaDefinitions
        {
            get
            {
                return 255;
            }
        }
        public int StiffenerDesignCriteriaDefinitions
        {
            get
            {
                return 255;
            }
        }
        public int SupportDefinitions
        {
            get
            {
                return 255;
            }
        }
        public int SpringDefinitions
        {
            get
            {
                return 255;
            }
        }
        public int LoadCases
        {
            get
            {
                return 26;
            }
        }
        public int TotalLoadCombinations
        {
            get
            {
                // Read from WallGlobalInfo rather than fixed here, so a change there changes this
                // limit.
                return MeldaZa.CoreAssets.AppManager.Wall.Core.WallGlobalInfo.MaxNumberOfLoadCombinations;
            }
        }
        public int TotalNoOfNodes
        {
            get
            {
                return 1000;
            }
        }
        public int TotalNoOfPlates
        {
            get
            {
                // Ten times the node and stiffener limits, and equal to
                // MaxSupportedNumberOfElements.
                return 10000;
            }
        }
        public int TotalNoOfStiffeners
        {
            get
            {
                return 1000;
            }
        }
        public int LinearGeneratedNodes
        {
            get
            {
                return 25;
            }
        }
        public int CircularGeneratedNodes
        {
            get
            {
                return 36;
            }
        }
        public int CircleSegments
        {
            get
            {
                // The single default segment count; 36 is also one of the values in
                // AvailableCircleSegments.
                return 36;
            }
        }
        public List<int> AvailableCircleSegments
        {
            get
            {
                // Builds a new list on each read, so a caller that changes the returned list does
                // not affect later reads.
                return new List<int>() { 24, 36, 48 };
            }
        }
        public int MaxSupportedNumberOfElements
        {
            get
            {
                return 10000;
            }
        }
        public int MaxSupportedNumberOfJoints
        {
            get
            {
                return 10000;
            }
        }
    }
}
