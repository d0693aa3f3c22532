namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities
{
    /// <summary>
    /// An entity with a drawing order: the editor draws entities with a lower order first.
    /// </summary>
    public interface IVisuallyOrderedEntity
    {
        double VisualOrder { get; set; }
    }
}
