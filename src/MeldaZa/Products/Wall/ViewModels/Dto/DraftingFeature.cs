/*
 * Names six drafting aids, from coordinates to ortho.
 */
namespace MeldaZa.Products.Wall.ViewModels.Dto
{
    public enum DraftingFeature
    {
        Coordinates,
        DrawingGrid,
        DynamicInput,
        ObjectSnap,
        Snap,
        Ortho
    }
}
