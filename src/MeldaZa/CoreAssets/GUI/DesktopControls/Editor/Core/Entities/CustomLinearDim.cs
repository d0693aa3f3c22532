using devDept.Eyeshot.Entities;
using devDept.Geometry;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities
{
    /// <summary>
    /// Linear dimension with a VisualOrder that the editor uses to sort its drawing order.
    /// </summary>
    public class CustomLinearDim : LinearDim, IVisuallyOrderedEntity
    {
        public CustomLinearDim(Plane plane, Point3D extLine1, Point3D extLine2, Point3D dimLinePosition, double textHeight)
            : base(plane, extLine1, extLine2, dimLinePosition, textHeight)
        {
        }

        public double VisualOrder { get; set; }
    }
}
