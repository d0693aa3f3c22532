using devDept.Eyeshot.Entities;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities
{
    /// <summary>
    /// Solid with a VisualOrder that the editor uses to sort its drawing order.
    /// </summary>
    public class CustomSolidEntity : Solid, IVisuallyOrderedEntity
    {
        public CustomSolidEntity()
        {
        }

        /// <summary>
        /// Copy constructor that keeps Solid's data; VisualOrder is not copied and starts at zero.
        /// </summary>
        public CustomSolidEntity(Solid another)
            : base(another)
        {
        }

        public double VisualOrder { get; set; }
    }
}
