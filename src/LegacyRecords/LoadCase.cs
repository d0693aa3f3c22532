namespace LegacyRecords
{
    /// <summary>
    /// The six load case slots of a legacy project, stored as their index 0 to 5; the import turns
    /// them into cases A to F.
    /// </summary>
    internal enum LoadCase
    {
        A,
        B,
        C,
        D,
        E,
        F
    }
}
