/*
 * Holds a labelled wall thickness value, set by the constructor or read by Load from records
 * tagged "MAT_Thickness".
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy.Entities;

using Serialization;

/// <summary>
/// Stores the Wall Thickness info
/// </summary>
[ArchiveClass("MAT_Thickness")]
internal sealed class MatThickness : ArchiveObjectBase
{
    public MatThickness(string label, float thickness)
    {
        Label = label;
        Thickness = thickness;
    }

    public MatThickness()
    {
    }

    public string Label
    {
        get;
        set;
    }

    public float Thickness
    {
        get;
        set;
    }

    public override void Load(ArchiveReader br)
    {
        base.Load(br);

        // After the base record data, the stream stores the label before the thickness single.
        Label = br.ReadString();
        this.Thickness = br.ReadSingle();
    }
}
