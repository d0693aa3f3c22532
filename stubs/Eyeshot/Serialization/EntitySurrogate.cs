// Stand-in for devDept Eyeshot: devDept.Serialization.EntitySurrogate, a snapshot of an entity's base
// data (colour, layer, material, line weight, vertices...) that rebuilds the entity.
using System.Drawing;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

namespace devDept.Serialization
{
    public class EntitySurrogate
    {
        private Entity copy;
        private Point3D[] vertices;

        public EntitySurrogate(Entity entity)
        {
            // A plain surrogate rebuilds the entity from a copy; derived surrogates build it themselves.
            if (GetType() == typeof(EntitySurrogate)) copy = (Entity)entity.Clone();
            CopyDataFromObject(entity);
        }

        public Color Color { get; set; }
        public colorMethodType ColorMethod { get; set; }
        public string LayerName { get; set; }
        public string MaterialName { get; set; }
        public float LineWeight { get; set; }
        public colorMethodType LineWeightMethod { get; set; }
        public colorMethodType LineTypeMethod { get; set; }
        public object EntityData { get; set; }
        public bool Visible { get; set; }

        protected virtual Entity ConvertToObject()
        {
            var entity = (Entity)copy.Clone();
            CopyDataToObject(entity);
            return entity;
        }

        protected virtual void CopyDataFromObject(Entity entity)
        {
            Color = entity.Color;
            ColorMethod = entity.ColorMethod;
            LayerName = entity.LayerName;
            MaterialName = entity.MaterialName;
            LineWeight = entity.LineWeight;
            LineWeightMethod = entity.LineWeightMethod;
            LineTypeMethod = entity.LineTypeMethod;
            EntityData = entity.EntityData;
            Visible = entity.Visible;
            vertices = entity.Vertices?.Select(v => (Point3D)v?.Clone()).ToArray();
        }

        protected virtual void ApplyDataToObject(Entity entity)
        {
        }

        /// <summary>Puts the stored base data on entity.</summary>
        protected void CopyDataToObject(Entity entity)
        {
            entity.Color = Color;
            entity.ColorMethod = ColorMethod;
            entity.LayerName = LayerName;
            entity.MaterialName = MaterialName;
            entity.LineWeight = LineWeight;
            entity.LineWeightMethod = LineWeightMethod;
            entity.LineTypeMethod = LineTypeMethod;
            entity.EntityData = EntityData;
            entity.Visible = Visible;
            if (vertices != null) entity.Vertices = vertices.Select(v => (Point3D)v?.Clone()).ToArray();
        }
    }
}
