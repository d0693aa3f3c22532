namespace DxfImport
{
    /// <summary>
    /// The sections of a DXF file; Unknown for any other name.
    /// </summary>
    internal enum SectionKind
    {
        Unknown,
        Header,
        Classes,
        Tables,
        Blocks,
        Entities,
        Objects,
        ThumbnailImage
    }
}
