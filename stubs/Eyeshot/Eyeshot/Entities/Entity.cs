// Stand-in for devDept Eyeshot: devDept.Eyeshot.Entities.Entity, the base of every display entity
// (keeps its data; drawing does nothing).
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using devDept.Geometry;
using devDept.Serialization;

namespace devDept.Eyeshot.Entities
{
    public enum colorMethodType
    {
        byLayer,
        byEntity,
        byParent,
    }

    public enum regenType
    {
        None,
        RegenAndCompile,
        CompileOnly,
        RenderOnly,
    }

    public enum entityNatureType
    {
        Point,
        LineStrip,
        Wireframe,
        Curve,
        Mesh,
        Other,
    }

    public enum elementPositionType
    {
        Outside,
        Between,
    }

    public interface ICurve
    {
    }

    public class Entity : ICloneable
    {
        private Color color = Color.Black;

        protected Entity() : this(entityNatureType.Other) { }

        protected Entity(entityNatureType nature)
        {
            EntityNature = nature;
        }

        protected Entity(Color color, entityNatureType nature) : this(nature)
        {
            this.color = color;
            ColorMethod = colorMethodType.byEntity;
        }

        protected Entity(Entity another)
        {
            EntityNature = another.EntityNature;
            CopyFrom(another);
        }

        /// <summary>
        /// The serialization data is ignored, so every stored property is lost, while Eyeshot
        /// restores the entity from it.
        /// </summary>
        protected Entity(SerializationInfo info, StreamingContext context) : this(entityNatureType.Other) { }

        internal void CopyFrom(Entity another)
        {
            color = another.color;
            ColorMethod = another.ColorMethod;
            LayerName = another.LayerName;
            MaterialName = another.MaterialName;
            LineWeight = another.LineWeight;
            LineWeightMethod = another.LineWeightMethod;
            LineTypeMethod = another.LineTypeMethod;
            Visible = another.Visible;
            EntityData = another.EntityData;
            Blend = another.Blend;
            Vertices = another.Vertices?.Select(v => (Point3D)v?.Clone()).ToArray();
        }

        public entityNatureType EntityNature { get; }

        public Point3D[] Vertices { get; set; }

        public virtual Color Color
        {
            get => color;
            set => color = value;
        }

        public colorMethodType ColorMethod { get; set; } = colorMethodType.byLayer;
        public colorMethodType LineWeightMethod { get; set; } = colorMethodType.byLayer;
        public colorMethodType LineTypeMethod { get; set; } = colorMethodType.byLayer;
        public float LineWeight { get; set; } = 1f;
        public string LayerName { get; set; }
        public string MaterialName { get; set; }
        public object EntityData { get; set; }
        public regenType RegenMode { get; set; } = regenType.RegenAndCompile;
        public bool Visible { get; set; } = true;
        public bool Selected { get; set; }
        public bool Blend { get; set; }

        /// <summary>Lower corner of the bounding box computed by the last Regen.</summary>
        public Point3D BoxMin { get; protected set; }

        /// <summary>Upper corner of the bounding box computed by the last Regen.</summary>
        public Point3D BoxMax { get; protected set; }

        public virtual void Regen(RegenParams data)
        {
            UpdateBox();
            RegenMode = regenType.None;
        }

        /// <summary>
        /// The chordal error is ignored here, while Eyeshot uses it as the tolerance for
        /// tessellating curved entities.
        /// </summary>
        public virtual void Regen(double chordalErr) => Regen(new RegenParams());

        /// <summary>
        /// Nothing is built here, while Eyeshot prepares the entity's graphics data for drawing.
        /// </summary>
        public virtual void Compile(CompileParams data)
        {
        }

        protected virtual void Draw(DrawParams data)
        {
        }

        protected virtual bool ComputeBoundingBox(TraversalParams data, out Point3D boxMin, out Point3D boxMax)
        {
            boxMin = null;
            boxMax = null;
            if (Vertices == null || Vertices.Length == 0) return false;
            var pts = Vertices.Where(v => v != null).ToArray();
            if (pts.Length == 0) return false;
            boxMin = new Point3D(pts.Min(p => p.X), pts.Min(p => p.Y), pts.Min(p => p.Z));
            boxMax = new Point3D(pts.Max(p => p.X), pts.Max(p => p.Y), pts.Max(p => p.Z));
            return true;
        }

        public virtual Point3D[] EstimateBoundingBox(BlockKeyedCollection blocks, LayerKeyedCollection layers)
        {
            return ComputeBoundingBox(new TraversalParams(), out var min, out var max) ? new[] { min, max } : new Point3D[0];
        }

        internal void UpdateBox()
        {
            if (ComputeBoundingBox(new TraversalParams(), out var min, out var max))
            {
                BoxMin = min;
                BoxMax = max;
            }
        }

        public virtual EntitySurrogate ConvertToSurrogate() => new EntitySurrogate(this);

        public virtual object Clone() => new Entity(this);

        /// <summary>A copy of the entity (the same as Clone unless a derived entity copies differently).</summary>
        public virtual object CreateCopy() => Clone();

        public virtual void TransformBy(Transformation transform)
        {
            if (Vertices != null)
            {
                for (int i = 0; i < Vertices.Length; i++)
                {
                    if (Vertices[i] != null) Vertices[i] = transform.Apply(Vertices[i]);
                }
            }
            RegenMode = regenType.RegenAndCompile;
        }

        public void Translate(double dx, double dy, double dz = 0) => TransformBy(new Translation(dx, dy, dz));

        public void Translate(Vector3D delta) => TransformBy(new Translation(delta));

        public void Rotate(double angleInRadians, Vector3D axis) => TransformBy(new Rotation(angleInRadians, axis));

        public void Rotate(double angleInRadians, Vector3D axis, Point3D center) => TransformBy(new Rotation(angleInRadians, axis, center));
    }
}
