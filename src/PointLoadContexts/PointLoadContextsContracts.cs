namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers PointLoadsViewModel under.
    /// </summary>
    internal interface ILoadPanel
    {
    }
}
