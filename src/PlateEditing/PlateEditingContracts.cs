namespace PlateEditing
{
    /// <summary>
    /// The contract the program registers PlatesScopeViewModel under.
    /// </summary>
    internal interface IPlatesViewModel
    {
    }

    /// <summary>
    /// The contract the program registers PlatesScope2 under.
    /// </summary>
    internal interface PlatesScope
    {
    }
}
