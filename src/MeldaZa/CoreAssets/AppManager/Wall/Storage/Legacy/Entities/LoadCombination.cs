/*
 * Holds one load combination, with six float factors, a label, a LoadLevel2 level and a Save byte.
 * These are set by the constructor or read by Load from records tagged "MAT_Combo".
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities;

using Serialization;

/// <summary>
/// Stores the Load combinations in local variables.
/// </summary>
[ArchiveClass("MAT_Combo")]
internal sealed class LoadCombination : ArchiveObjectBase
{
    public LoadCombination(LegacyRecords.LoadLevel2 level, string label, float[] factor, byte save)
    {
        Level = level;
        Label = label;
        Factor = factor;
        Save = save;
    }


    public LoadCombination()
    {
    }


    public LegacyRecords.LoadLevel2 Level { get; set; }

    public string Label { get; set; }

    public float[] Factor { get; set; }

    public byte Save { get; set; }

    public override void Load(ArchiveReader br)
    {
        base.Load(br);
        // No count is read: exactly six singles fill a fresh array, and the label follows them.
        Factor = new float[6];
        for (int i = 0; i < 6; ++i)
        {
            Factor[i] = br.ReadSingle();
        }

        Label = br.ReadString();
        // The level is stored as a 32-bit integer and cast to LoadLevel2, and the Save byte comes
        // last.
        var foo = br.ReadInt32();
        Level = (LegacyRecords.LoadLevel2)foo;
        Save = br.ReadByteValue();
    }
}
