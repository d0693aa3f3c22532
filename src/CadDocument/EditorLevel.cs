namespace CadDocument
{
    /// <summary>
    /// Ten numbered editor levels, 0 to 9.
    /// </summary>
    internal enum EditorLevel
    {
        Level0 = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
        Level6 = 6,
        Level7 = 7,
        Level8 = 8,
        Level9 = 9
    }
}
