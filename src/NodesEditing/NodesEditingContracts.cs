namespace App
{
    /// <summary>
    /// The contract the program registers AddNodesPanelViewModel under.
    /// </summary>
    internal interface INodesPanelViewModel
    {
    }
}
