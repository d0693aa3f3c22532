namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Models
{
    /// <summary>
    /// What the grid renderer draws of a grid line: its label, its place and which way it runs.
    /// </summary>
    public interface IGridRendererRenderData
    {
        string Label { get; set; }

        double Spacing { get; set; }

        double Location { get; set; }

        bool IsHorizontal { get; set; }
    }
}
