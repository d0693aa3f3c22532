using System.Collections.Generic;
using System.Runtime.Serialization;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities
{
    /// <summary>
    /// Mesh with a VisualOrder that the editor uses to sort its drawing order.
    /// </summary>
    public class CustomMeshEntity : Mesh, IVisuallyOrderedEntity
    {
        public CustomMeshEntity()
        {
        }

        public CustomMeshEntity(IList<Point3D> vertices, IList<IndexTriangle> triangles)
            : base(vertices, triangles)
        {
        }

        /// <summary>
        /// Copy constructor that keeps Mesh's data; VisualOrder is not copied and starts at zero.
        /// </summary>
        public CustomMeshEntity(Mesh another)
            : base(another)
        {
        }

        protected CustomMeshEntity(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public double VisualOrder { get; set; }
    }
}
