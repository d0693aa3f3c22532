namespace LegacyRecords
{
    /// <summary>
    /// Level of a legacy load combination, stored as its index.
    /// </summary>
    internal enum LoadLevel2
    {
        Service,
        Ultimate
    }
}
