namespace MeldaZa.CoreAssets.AppManager.Wall.IO.Grid.Model
{
    /// <summary>
    /// The model class that is used for representing the data for grid.
    /// </summary>
    public sealed class Grid
    {
        /// <summary>
        /// Gets or sets the horizontal lines.
        /// </summary>        
        public GridLine[] HorizontalLines { get; set; }

        /// <summary>
        /// Gets or sets the vertical lines.
        /// </summary>        
        public GridLine[] VerticalLines { get; set; }
    }
}
