namespace LegacyRecords;

using Serialization;

/// <summary>
/// An individual grid element.  
/// It holds the definition of the member.  The values could be 0 to whatever 
/// the use desires.
/// -- These variables are for per element per side.  They are localized
/// within the container space.
/// </summary>
[ArchiveClass("MAT_Grid_Element")]
internal sealed class GridElement : ArchiveObjectBase
{
    private short[] pointload;
    private short[] uaLoad;
    private short[] laload;
    private short[] ulloadX;
    private short[] ulloadY;
        
    /**
     *  Thickness of the element.
     */
    public short Thick { get; set; }

    /**
     * Plate craking factor.
     */
    public short PlateCraking { get; set; }

    /**
     * Concrete definition.
     */
    public short Concrete { get; set; }

    /**
     * Steel requirement.
     */
    public short Steel { get; set; }

    /**
     * Strengh requirement critera.
     */
    public short PlateCriteria { get; set; }
        
    /**
     * Section definition in X direction.
     */
    public short SectionX { get; set; }

    /**
     * X direction craking factor.
     */
    public short StiffCrakingX { get; set; }

    /**
     * Concrete definition for X direction.
     */
    public short ConcreteX { get; set; }

    /**
     * Steel requirement definition in X direction.
     */
    public short SteelX { get; set; }

    /**
     * X direction elelment strength requirement criteria.
     */
    public short StiffCriteriaX { get; set; }

    /**
     * Section definition in Y direction.
     */
    public short SectionY { get; set; }

    /**
     * Y direction craking factor.
     */
    public short StiffCrakingY { get; set; }

    /**
     * Concrete definition in Y direction.
     */
    public short ConcreteY { get; set; }

    /**
     * Steel requirement definition in Y direction.
     */
    public short SteelY { get; set; }

    /**
     * Y direction strengeth requirement criteria.
     */
    public short StiffCriteriaY { get; set; }

    /**
     * Restraint condition for an individual grid element.
     */
    public short Restraint { get; set; }

    /**
     * Spring stiffness for an individual grid element.
     */
    public short Spring { get; set; }

    /**
     * To store the individual loads defined for the given grid element.
     */
    public short[] Pointload
    {
        get
        {
            return pointload;
        }
        set
        {
            pointload = value;
        }
    }

    /**
     * To store the individual loads defined for the given grid element.
     */
    public short[] UaLoad
    {
        get
        {
            return uaLoad;
        }
        set
        {
            uaLoad = value;
        }
    }

    /**
     * To store the individual loads defined for the given grid element.
     */
    public short[] Laload
    {
        get
        {
            return laload;
        }
        set
        {
            laload = value;
        }
    }

    /** store the individual loads defined for the given grid element. */
    public short[] UlloadX
    {
        get
        {
            return ulloadX;
        }
        set
        {
            ulloadX = value;
        }
    }

    /** store the individual loads defined for the given grid element. */
    public short[] UlloadY
    {
        get
        {
            return ulloadY;
        }
        set
        {
            ulloadY = value;
        }
    }

    /// <summary>
    /// Seventeen shorts are read in declaration order, then five load index arrays of six shorts
    /// each, in a fixed layout of 28 shorts after the base record.
    /// </summary>
    public override void Load(ArchiveReader br)
    {
        base.Load(br);
        Thick = br.ReadInt16();
        PlateCraking = br.ReadInt16();
        Concrete = br.ReadInt16();
        Steel = br.ReadInt16();
        PlateCriteria = br.ReadInt16();
        SectionX = br.ReadInt16();
        StiffCrakingX = br.ReadInt16();
        ConcreteX = br.ReadInt16();
        SteelX = br.ReadInt16();
        StiffCriteriaX = br.ReadInt16();
        SectionY = br.ReadInt16();
        StiffCrakingY = br.ReadInt16();
        ConcreteY = br.ReadInt16();
        SteelY = br.ReadInt16();
        StiffCriteriaY = br.ReadInt16();
        Restraint = br.ReadInt16();
        Spring = br.ReadInt16();
        // Each array is sized to six entries because the file stores exactly six values per load
        // kind; a different length would misalign every later read.
        Pointload = new short[6];
        UaLoad = new short[6];
        Laload = new short[6];
        UlloadX = new short[6];
        UlloadY = new short[6];
        ReadShortArray(br, Pointload);
        ReadShortArray(br, UaLoad);
        ReadShortArray(br, Laload);
        ReadShortArray(br, UlloadX);
        ReadShortArray(br, UlloadY);
    }

    /// <summary>
    /// Fills the whole array in place from the stream, one Int16 per slot, so the number of values
    /// read equals the array length.
    /// </summary>
    private void ReadShortArray(ArchiveReader br, short[] array)
    {
        for (int i = 0; i < array.Length; ++i)
        {
            array[i] = br.ReadInt16();
        }
    }
}
