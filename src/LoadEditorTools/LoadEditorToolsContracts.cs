namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers LoadTypeSelectorTool under.
    /// </summary>
    internal interface ILoadToolHost
    {
    }
}
