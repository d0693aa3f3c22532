namespace MeldaZa.Products.Wall.Views.Definitions
{
    /// <summary>
    /// The layout grid of a definitions panel whose content the panel can lock against input.
    /// </summary>
    public class LockableInteractionGrid : System.Windows.Controls.Grid
    {
    }
}
