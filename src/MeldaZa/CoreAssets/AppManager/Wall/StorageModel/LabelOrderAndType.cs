using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
    /// <summary>
    /// Defines the different Label order and type
    /// </summary>
    [DataContract(Namespace = "http://wallmodel.example/schemas/xml/spSPL/Wall_10_0_0/")]
    public enum LabelOrderAndType
    {
        /// <summary>
        /// Letter of descending orders
        /// </summary>
        [EnumMember]
        LetterDescending,

        /// <summary>
        /// Letter
        /// </summary>
        [EnumMember]
        LetterAscending,

        /// <summary>
        /// Numerical of descending orders
        /// </summary>
        [EnumMember]
        NumericalDescending,

        /// <summary>
        /// Numerical of assending orders
        /// </summary>
        [EnumMember]
        NumericalAscending,

        /// <summary>
        /// Numerical of assending orders with zero
        /// </summary>
        [EnumMember]
        NumericalAscendingFromZero,
    }
}
