/*
 * Force-per-length units, SI (0 to 3) then US customary (4 to 7), serialized under their member
 * names.
 */
namespace MeldaZa.CoreAssets.Units
{
    /// <summary>
    /// Serialized unit of force per length (line loads, membrane forces, linear spring stiffness).
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "ForcePerLengthUnit", Namespace = "http://vendor.example/schemas/xml/library/Units_1_0_0/")]
    public enum ForcePerLengthUnit
    {
        [System.Runtime.Serialization.EnumMember]
        NewtonPerMeter = 0,
        [System.Runtime.Serialization.EnumMember]
        KiloNewtonPerMeter = 1,
        /// <summary>
        /// 1 kN/mm equals 1000 kN/m, the same amount as 1 MN/m, yet each is its own member with its
        /// own symbol.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        KiloNewtonPerMillimeter = 2,
        [System.Runtime.Serialization.EnumMember]
        MegaNewtonPerMeter = 3,
        [System.Runtime.Serialization.EnumMember]
        PoundForcePerInch = 4,
        /// <summary>
        /// PoundForcePerFoot is one twelfth of PoundForcePerInch: 12 lbf/ft is 1 lbf/in.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        PoundForcePerFoot = 5,
        [System.Runtime.Serialization.EnumMember]
        KiloPoundForcePerInch = 6,
        [System.Runtime.Serialization.EnumMember]
        KiloPoundForcePerFoot = 7
    }
}
