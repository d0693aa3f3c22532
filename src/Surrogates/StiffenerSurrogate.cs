/*
 * Captures a stiffener's endpoints, thickness, colors, mesh arrays, editor and visual order as
 * properties, and rebuilds a StiffenerEntity from them. CopyDataFromObject reads these values from
 * an entity. ConvertToObject builds a new entity through its main constructor, which computes a
 * fresh mesh, and then calls CopyDataToObject on it.
 */
using MeldaZa.CoreAssets.Wall.Core.Rendering.Entities;
using System.Drawing;
using devDept.Geometry;
using devDept.Graphics;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using devDept.Serialization;
using devDept.Eyeshot.Entities;

namespace Surrogates
{
	internal sealed class StiffenerSurrogate : EntitySurrogate
    {
        #region Properties

        public Point3D StartPoint { get; private set; }
        public Point3D EndPoint { get; private set; }
        public Color EdgesColor { get; private set; }
        public float Thickness { get; private set; }
        public Point3D[] Vertices { get; private set; }
        public IndexTriangle[] Triangles { get; private set; }
        public EyeshotEditor Editor { get; private set; }
        public double VisualOrder { get; private set; }

        #endregion

        public StiffenerSurrogate(Entity anotherObject) : base(anotherObject)
        {
        }

        #region Overrides

        protected override Entity ConvertToObject()
        {
            // The main constructor uses Editor to compute the initial vertices. MaterialName comes
            // from the base surrogate.
            var returnEntity = new StiffenerEntity(Editor, StartPoint, EndPoint, Thickness)
            {
                MaterialName = MaterialName,
                EdgesColor = EdgesColor,
                VisualOrder = VisualOrder
            };
            CopyDataToObject(returnEntity);
            return returnEntity;
        }

        protected override void ApplyDataToObject(Entity target)
        {
            if (target is StiffenerEntity entity)
            {
                // The stored vertex and triangle arrays replace whatever mesh the target already
                // has. A target of any other type receives only the base data.
                entity.Vertices = Vertices;
                entity.Triangles = Triangles;
            }
            base.CopyDataToObject(target);
        }

        protected override void CopyDataFromObject(Entity a)
        {
            // For an entity that is not a stiffener these properties keep their defaults, and only
            // the base data is copied.
            if (a is StiffenerEntity controlEntity)
            {
                StartPoint = controlEntity.StartPoint;
                EndPoint = controlEntity.EndPoint;
                Thickness = controlEntity.Thickness;
                Color = controlEntity.Color;
                EdgesColor = controlEntity.EdgesColor;
                Vertices = a.Vertices;
                Triangles = controlEntity.Triangles;
                Editor = controlEntity.Editor;
                VisualOrder = controlEntity.VisualOrder;
            }

            base.CopyDataFromObject(a);
        }
        #endregion
    }
}
