using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities
{
    /// <summary>
    /// The screen-sized symbols of one load (its arrows, by colour) placed at a world position. The
    /// outlines are in pixels around their origins; the world vertices are the outlines scaled by
    /// the editor's screen-to-world factor at the position.
    /// </summary>
    public sealed class InvariantScreenSizeGeometryGroup : Entity, IVisuallyOrderedEntity, IInvariantScreenSizeEntity
    {
        public InvariantScreenSizeGeometryGroup(Point3D position, EyeshotEditor editor, Dictionary<Color, List<InvariantScreenSizeGeometry>> geometry)
            : base(entityNatureType.Other)
        {
            Position = position;
            Editor = editor;
            Geometry = geometry;
            Update();
        }

        private InvariantScreenSizeGeometryGroup(InvariantScreenSizeGeometryGroup another) : base(another)
        {
            Position = another.Position;
            Editor = another.Editor;
            Geometry = another.Geometry;
            VisualOrder = another.VisualOrder;
        }

        public Point3D Position { get; }

        public EyeshotEditor Editor { get; }

        public Dictionary<Color, List<InvariantScreenSizeGeometry>> Geometry { get; }

        public double VisualOrder { get; set; }

        /// <summary>Recomputes the world vertices for the current zoom.</summary>
        public void Update()
        {
            double scale = Editor?.ComputePreciseScreenToWorld(Position) ?? 1.0;
            Vertices = Geometry.Values
                .SelectMany(list => list)
                .SelectMany(g => g.Geometry.SelectMany(outline => outline.Select(p =>
                    new Point3D(Position.X + (g.Origin.X + p.X) * scale, Position.Y + (g.Origin.Y + p.Y) * scale, Position.Z + (g.Origin.Z + p.Z) * scale))))
                .ToArray();
        }

        public override object Clone() => new InvariantScreenSizeGeometryGroup(this);
    }
}
