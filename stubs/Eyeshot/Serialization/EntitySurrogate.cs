// Stand-in for devDept Eyeshot: devDept.Serialization.EntitySurrogate, a copy of an entity's base data
// that rebuilds the entity.
using System.Drawing;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

namespace devDept.Serialization
{
    public class EntitySurrogate
    {
        private Entity data;

        public EntitySurrogate(Entity entity)
        {
            CopyDataFromObject(entity);
        }

        /// <summary>Builds the entity back from the surrogate.</summary>
        public Entity ConvertToEntity()
        {
            var entity = ConvertToObject();
            ApplyDataToObject(entity);
            return entity;
        }

        /// <summary>By default the stored copy of the entity.</summary>
        protected virtual Entity ConvertToObject()
        {
            var entity = (Entity)data.Clone();
            CopyDataToObject(entity);
            return entity;
        }

        protected virtual void CopyDataFromObject(Entity entity)
        {
            data = (Entity)entity.Clone();
        }

        protected virtual void ApplyDataToObject(Entity entity)
        {
        }

        /// <summary>Puts the stored base data (colour, layer, material, vertices...) on entity.</summary>
        protected void CopyDataToObject(Entity entity)
        {
            if (data != null && !ReferenceEquals(data, entity)) entity.CopyFrom(data);
        }
    }
}
