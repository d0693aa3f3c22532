/*
 * Stress and pressure units, SI first (0 to 5) and US customary after (6 to 9), serialized by data
 * contract under their member names.
 */
namespace MeldaZa.CoreAssets.Units
{
    /// <summary>
    /// Serialized stress and pressure unit; KiloNewtonPerSquareMeter is the same quantity as Kilopascal.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "ForcePerAreaUnit", Namespace = "http://vendor.example/schemas/xml/library/Units_1_0_0/")]
    public enum ForcePerAreaUnit
    {
        [System.Runtime.Serialization.EnumMember]
        Pascal = 0,
        [System.Runtime.Serialization.EnumMember]
        Kilopascal = 1,
        [System.Runtime.Serialization.EnumMember]
        MegaPascal = 2,
        [System.Runtime.Serialization.EnumMember]
        GigaPascal = 3,
        /// <summary>
        /// As a value it differs from Kilopascal, so unit equality checks do not match the two, and
        /// it has its own symbol, kN/m².
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        KiloNewtonPerSquareMeter = 4,
        [System.Runtime.Serialization.EnumMember]
        NewtonPerSquareMillimeter = 5,
        [System.Runtime.Serialization.EnumMember]
        PoundForcePerSquareInch = 6,
        [System.Runtime.Serialization.EnumMember]
        PoundForcePerSquareFoot = 7,
        /// <summary>
        /// The KiloPoundForce members count in kips of 1000 lbf and are shown as ksi and ksf.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        KiloPoundForcePerSquareInch = 8,
        [System.Runtime.Serialization.EnumMember]
        KiloPoundForcePerSquareFoot = 9
    }
}
