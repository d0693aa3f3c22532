namespace LinearAreaLoads2
{
    /// <summary>
    /// The contract the program registers LinearAreaLoadsViewModel under.
    /// </summary>
    internal interface ILinearAreaLoadPanel
    {
    }
}
