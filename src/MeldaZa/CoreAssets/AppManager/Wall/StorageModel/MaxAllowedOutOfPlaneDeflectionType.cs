using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    /// <summary>
    /// Defines the max Allowed Out Of Plane Deflection modes.
    /// </summary>
    [DataContract(Name = "MaxAllowedOutOfPlaneDeflectionType",
        Namespace = "http://wallmodel.example/schemas/xml/spSPL/Wall_10_0_0/")]
    public enum MaxAllowedOutOfPlaneDeflectionType
    {
        /// <summary>
        /// The disabled mode.
        /// </summary>
        [EnumMember]
        Disabled,
        /// <summary>
        /// The calculated permissable mode
        /// </summary>
        [EnumMember]
        CalculatedPermissable,
        /// <summary>
        /// The user defined mode.
        /// </summary>
        [EnumMember]
        UserDefined
    }
}
