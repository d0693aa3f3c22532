namespace LegacyRecords;

using System;
using Serialization;
using MeldaZa.CoreAssets.Infrastructure.IO;

/**
 * File header record.
 * - it contains the relationship between various meta-information, like the data format of the file, and what project data is in the file
 */

internal sealed class FileHeader2
{

    /** Main schema version */
    internal int MainSchemaVersion { get; set; }

    /* mDescrip */
    public string AppName { get; set; }

    /* mDescrip */
    public string FileName { get; set; }

    /* mDescrip */
    public string DataFormat { get; set; }

    /* mDescrip */
    public string Signature { get; set; }

    /* mDescrip */
    public string Version { get; set; }

    /* mDescrip */
    public string Project { get; set; }

    /* mDescrip */
    public string Description { get; set; }

    /* full date */
    public DateTime Date { get; set; }

    /* Bit fields for the project file. */
    public DisplayFlags BitFields { get; set; } = new DisplayFlags();

    /**
     * Data retrieved from 'MSG_BIT_PROJ' message.
     */
    public float ShowFactor { get; set; }

    /**
     * Data retrieved from 'MSG_BIT_PROJ' message.
     */
    public float MaxDispAllowed { get; set; }

    /**
     * Data retrieved from 'MSG_BIT_PROJ' message.
     */
    public int MaxIteration { get; set; }

    /**
     * Data retrieved from 'MSG_BIT_PROJ' message.
     */
    public float MinContactArea { get; set; }

    /**
     * Data retrieved from 'MSG_BIT_PROJ' message.
     */
    public short ReinfMethod { get; set; }

    /**
     * Data retrieved from 'MSG_BIT_PROJ' message.
     */
    public float UpliftLimit { get; set; }

    public string GridName { get; set; }

    public string GridDescription { get; set; }

    public int ChkMaxDisp { get; set; }

    public int SecondOrder { get; set; }

    public int WallShearDesign { get; set; }

    /* usedt for cracked analysis */
    public float MaxCrackOutPlane { get; set; }

    /* usedt for cracked analysis */
    public float MinCrackOutPlane { get; set; }


    /// <summary>
    /// Reads the header fields strictly in file order; MainSchemaVersion must be set before the
    /// call because it decides which trailing fields exist.
    /// </summary>
    public void ReadHeader(ArchiveReader br)
    {
        /* b_3DViw    */
        br.ReadInt32();
        /* reserved1  */
        br.ReadInt32();

        AppName = br.ReadString();
        FileName = br.ReadString();
        DataFormat = br.ReadString();
        Signature = br.ReadString();
        Version = br.ReadString();
        // The stored version string is discarded and always replaced by "4.00", whatever the
        // schema version or the string read.
        if (this.MainSchemaVersion <= 5 || this.Version != "4.00")
        {
            this.Version = "4.00";
        }
            
        Project = br.ReadString();
        Description = br.ReadString();
        Date = br.ReadDateTime();

        /* 
            The flags variable was changed from a 'short' (16 bits) to an 
            'int' (32 bits) because we were completely out of bits, but
            we are adding additional bits for dynamic analysis.

            The serializtion code only saves 16 bits or 32 bits if that
            many are in use - we have up to 32 bits in use and that is what
            is stored.
        */
        int bitFieldsL32 = (int)br.ReadUInt32();
        // Before schema version 6 only the low 32 bits are stored, so the high word stays zero.
        int bitFieldsH32 = 0;
        if (this.MainSchemaVersion >= 6)
        { // V6 Updated 11/1/2005
          // if version is greater than 5 we need to read 32 bits instead of 16.
            bitFieldsH32 = (int)br.ReadUInt32();
        }
        // Both words are widened through uint so a set sign bit in the low word does not spread
        // into the high word. Example: low 0x80000000 and high 0x1 give 0x180000000.
        long bitFields = ((long)(uint)bitFieldsH32 << 32) | (uint)bitFieldsL32;
        this.BitFields = BitFieldReader.Create<DisplayFlags>((ulong)bitFields);

        ShowFactor = br.ReadSingle();
        MaxDispAllowed = br.ReadSingle();
        MaxIteration = br.ReadInt32();
        // The stored iteration count is read to keep the stream position, then discarded and set
        // to zero.
        MaxIteration = 0;
        MinContactArea = br.ReadSingle();
        ReinfMethod = br.ReadInt16();
        UpliftLimit = br.ReadSingle();

        GridName = br.ReadString();
        GridDescription = br.ReadString();

        /**
        *  int flags to store the bit values on the dword
        *
        *  Bit# 0:  OFF -> Check allowable displacement; ON -> Do not check allowable displacement.
        *  Bit# 1:  OFF -> No P-Delta analysis; ON -> Perform second order analysis.
        *  Bit# 2:  OFF -> No wall shear design; ON -> Design external wall panels for in-plane shear.
        */
        if (MainSchemaVersion >= 6)
        {
            // V6 Updated 11/1/2005
            ChkMaxDisp = br.ReadInt32();
            // These five values exist only from schema version 6 on; older files leave them at
            // zero.
            SecondOrder = br.ReadInt32();
            WallShearDesign = br.ReadInt32();
            MaxCrackOutPlane = br.ReadSingle();
            MinCrackOutPlane = br.ReadSingle();
        }
    }
}
