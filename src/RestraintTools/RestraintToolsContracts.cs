namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers RestraintScopeViewModel under.
    /// </summary>
    internal interface IRestraintScope
    {
    }
}
