namespace ah
{
    /// <summary>
    /// The drawing a reader reads into.
    /// </summary>
    internal interface brz
    {
    }
}
