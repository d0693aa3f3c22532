using System.Collections.Generic;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation
{
    /// <summary>
    /// Property interface used to expose the wall model line/plate elements defintion
    /// limits and assignment limits.
    /// </summary>
    public interface IWallLimits
    {
        /// <summary>
        /// For grid line element definitions limits.
        /// </summary>
        int GridLinesPerDirection { get; }

        /// <summary>
        /// For plate element definitions limits.
        /// </summary>
        int PlateDefinitions { get; }

        /// <summary>
        /// For stiffener element definitions limits.
        /// </summary>
        int StiffenerDefinitions { get; }

        /// <summary>
        /// For plate & line element definitions limits.
        /// </summary>
        int ConcreteDefinitions { get; }

        /// <summary>
        /// For plate element definitions limits.
        /// </summary>
        int ReinforcementDefinitions { get; }

        /// <summary>
        /// For plate element definitions limits.
        /// </summary>
        int PlateCrackingCoefficientDefinitions { get; }

        /// <summary>
        /// For stiffener element definitions limits.
        /// </summary>
        int StiffenerCrackingCoefficientDefinitions { get; }

        /// <summary>
        /// For plate & line element definitions limits.
        /// </summary>
        int PlateDesignCriteriaDefinitions { get; }

        /// <summary>
        /// For stiffener element definitions limits.
        /// </summary>
        int StiffenerDesignCriteriaDefinitions { get; }

        /// <summary>
        /// For support definitions limits.
        /// </summary>
        int SupportDefinitions { get; }

        /// <summary>
        /// For point spring definitions limits.
        /// </summary>
        int SpringDefinitions { get; }

        /// <summary>
        /// For load case limits.
        /// </summary>
        int LoadCases { get; }

        /// <summary>
        /// Load combinations limit.
        /// </summary>
        int TotalLoadCombinations { get; }

        /// <summary>
        /// For node definitions limits.
        /// </summary>
        int TotalNoOfNodes { get; }

        /// <summary>
        /// For line definitions limits.
        /// </summary>
        int LinearGeneratedNodes { get; }

        /// <summary>
        /// For line definitions limits.
        /// </summary>
        int CircularGeneratedNodes { get; }

        /// <summary>
        /// For line definitions limits.
        /// </summary>
        int CircleSegments { get; }

        /// <summary>
        /// The available count of circle segments.
        /// </summary>
        List<int> AvailableCircleSegments { get; }

        /// <summary>
        /// For element definitions limits.
        /// </summary>
        int TotalNoOfPlates { get; }

        /// <summary>
        /// For element definitions limits.
        /// </summary>
        int TotalNoOfStiffeners { get; }

        /// <summary>
        /// Maximum Number Of Supported Elements
        /// </summary>
        int MaxSupportedNumberOfElements { get; }

        /// <summary>
        /// Maximum Number Of Supported Joints
        /// </summary>
        int MaxSupportedNumberOfJoints { get; }
    }
}
