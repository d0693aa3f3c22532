namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers UniformAreaLoadPropertiesViewModel under.
    /// </summary>
    internal interface IAreaLoadPanel
    {
    }
}
