using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    /// <summary>
    /// Defines how the check for concrete shear strength will be done.
    /// </summary>
    [DataContract(Name = "CheckConcreteShearStrength", Namespace = "http://wallmodel.example/schemas/xml/spSPL/Wall_10_0_0/")]
    public enum CheckConcreteShearStrength
    {
        /// <summary>
        /// Members are serialized by name, so renaming one breaks reading stored models.
        /// </summary>
        [EnumMember]
        Disabled,
        /// <summary>
        /// Shear strength is checked with the simplified equation.
        /// </summary>
        [EnumMember]
        SimplifiedEquation,
        [EnumMember]
        DetailedEquation
    }
}
