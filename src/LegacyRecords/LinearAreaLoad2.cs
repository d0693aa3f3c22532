namespace LegacyRecords;

using Serialization;

/// <summary>
/// An areaload object that covers the entire area of a wall.
/// Wall Area Loads can be either in the Plane of the Wall (In)
/// or out_of_plane_load (out)  In this context, "wall" may be a wall or a Coushion Protector
/// Positive values to these loads are in the positive direction of the parent 
/// wall local axis.
/// WARNING:  Loads get reversed on back sides of walls.
/// </summary>
[ArchiveClass("WALL_LinearAreaLoad")]
internal sealed class LinearAreaLoad2 : ArchiveObjectBase
{
    /// <summary>
    /// Parameters are in y, x, z order, while Load reads x, y, z; only the file order below matters
    /// for reading.
    /// </summary>
    public LinearAreaLoad2(LoadCase loadCase, string label, float wy1, float wy2, float wx1, float wx2, float wz1, float wz2, float y1, float y2)
    {
        LoadCase = loadCase;
        Label = label;
        Wy1 = wy1;
        Wy2 = wy2;
        Wx1 = wx1;
        Wx2 = wx2;
        Wz1 = wz1;
        Wz2 = wz2;
        Y1 = y1;
        Y2 = y2;
    }

    public LinearAreaLoad2()
    {
    }

    public LoadCase LoadCase
    {
        get;
        set;
    }

    /**
     * Text label for the Linear_Area_Load
     */
    public string Label
    {
        get;
        set;
    }

    /**
     * Load to plane magnitude at y0 (moving down)
     */
    public float Wy1
    {
        get;
        set;
    }
    
    /**
     * Load to plane magnitude at yl (moving up)
     */
    public float Wy2
    {
        get;
        set;
    }

    /**
     * Load to local x
     */
    public float Wx1
    {
        get;
        set;
    }

    /**
     * Load to local x
     */
    public float Wx2
    {
        get;
        set;
    }

    /**
     * OutOfPlane load to plane magnitude at y0 (moving down)
     */
    public float Wz1
    {
        get;
        set;
    }

    /**
     * OutOfPlane load to plane magnitude at yl (moving up)
     */
    public float Wz2
    {
        get;
        set;
    }

    /**
     * Plane Ordinate of the start of the load (0 = bottom of the wall)
     */
    public float Y1
    {
        get;
        set;
    }

    /**
     * Plane Ordinate of the end of the load (1= top of the wall)
     */
    public float Y2
    {
        get;
        set;
    }

    /// <summary>
    /// The file stores the x pair first, then y, then z, then the two ordinates, the label and the
    /// load case as a 32 bit integer.
    /// </summary>
    public override void Load(ArchiveReader br)
    {
        base.Load(br);

        Wx1 = br.ReadSingle();
        Wx2 = br.ReadSingle();
        Wy1 = br.ReadSingle();
        Wy2 = br.ReadSingle();
        Wz1 = br.ReadSingle();
        Wz2 = br.ReadSingle();
        Y1 = br.ReadSingle();
        Y2 = br.ReadSingle();
        Label = br.ReadString();
        var foo = br.ReadInt32();
        // The stored integer is cast without a range check, so a value outside the defined
        // LoadCase members is kept as is.
        LoadCase = (LoadCase)foo;
    }
}
