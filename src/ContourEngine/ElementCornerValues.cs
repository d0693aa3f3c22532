/*
 * Holds the four corner displacement vectors of one quad mesh element, given in the constructor's
 * order: bottom-left, bottom-right, top-right, top-left.
 */
using devDept.Geometry;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours;

namespace ContourEngine
{
    internal sealed class ElementCornerValues
    {
        public ElementCornerValues(Vector3D bottomLeft, Vector3D bottomRight, Vector3D topRight, Vector3D topLeft)
        {
            BottomLeft = bottomLeft;
            BottomRight = bottomRight;
            TopRight = topRight;
            TopLeft = topLeft;
        }

        public Vector3D BottomLeft { get; set; }

        public Vector3D BottomRight { get; set; }

        public Vector3D TopRight { get; set; }

        public Vector3D TopLeft { get; set; }
    }
}
