/*
 * Declares two ways to move a point: a distance along an axis, or by an offset vector.
 */
using devDept.Geometry;

namespace App.Geometry
{
    internal interface IPointMover
    {
        void MovePoint(Point3D point, double distance, PointAxis axis);

        void MovePoint(Point3D point, Vector3D offset);
    }
}
