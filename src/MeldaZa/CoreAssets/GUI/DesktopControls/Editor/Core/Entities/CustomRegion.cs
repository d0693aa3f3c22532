using System.Collections.Generic;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities
{
    /// <summary>
    /// Region with a VisualOrder that the editor uses to sort its drawing order.
    /// </summary>
    public class CustomRegion : Region, IVisuallyOrderedEntity
    {
        public CustomRegion(IList<ICurve> contours, Plane plane, bool simplify)
            : base(contours, plane, simplify)
        {
        }

        /// <summary>
        /// Copy constructor that keeps Region's data; VisualOrder is not copied and starts at zero.
        /// </summary>
        public CustomRegion(Region another)
            : base(another)
        {
        }

        public double VisualOrder { get; set; }
    }
}
