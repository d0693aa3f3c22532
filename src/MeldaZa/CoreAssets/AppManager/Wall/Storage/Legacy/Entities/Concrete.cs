/*
 * Holds one concrete material record, set by the constructor or read by Load from records tagged
 * "MAT_Concrete". Load reads fields in a fixed stream order that differs from the property order,
 * and the Precast byte is present only from schema version 2.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities;

using Serialization;

/// <summary>
///Stores the Concrete properties in local constants.
/// </summary>
/// 
///<remarks>  Units are nDyn, mmonD, and sCond.  </remarks>
[ArchiveClass("MAT_Concrete")]
internal sealed class Concrete : ArchiveObjectBase
{
    /// <summary>
    /// Parameter fc fills CompressiveStrength, v fills PoissonRatio and w fills UnitWeight.
    /// </summary>
    public Concrete(string label, float ec, float fc, float v, float w, byte precast)
    {
        Label = label;
        Ec = ec;
        CompressiveStrength = fc;
        PoissonRatio = v;
        UnitWeight = w;
        Precast = precast;
    }

    public Concrete()
    {
    }

    public string Label { get; set; }
    
    public float Ec { get; set; }
    
    public float CompressiveStrength { get; set; }
    
    public float PoissonRatio { get; set; }
    
    public float UnitWeight { get; set; }
    
    public byte Precast { get; set; }

    public override void Load(ArchiveReader br)
    {
        base.Load(br);
        ushort schemaVersion = br.CurrentSchemaVersion;
        Ec = br.ReadSingle();
        CompressiveStrength = br.ReadSingle();
        Label = br.ReadString();
        PoissonRatio = br.ReadSingle();
        UnitWeight = br.ReadSingle();
        // Older records end after UnitWeight, so Precast keeps its current value, which is 0 on a
        // new object.
        if (schemaVersion >= 2)
        { // V2  Modified  6/22/2004
            Precast = br.ReadByteValue();
        }
    }
}
