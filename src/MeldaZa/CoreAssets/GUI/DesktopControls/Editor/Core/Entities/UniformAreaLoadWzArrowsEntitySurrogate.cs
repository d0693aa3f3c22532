/*
 * Stores an arrows entity's extra properties for Eyeshot serialization. CopyDataFromObject reads
 * them from the entity. ConvertToObject rebuilds the entity through its main constructor and then
 * applies the base entity data with CopyDataToObject. Scale maps to the entity's CustomScale.
 */
using System.Drawing;
using MeldaZa.CoreAssets.Geometry.Data;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Serialization;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities
{
    public sealed class UniformAreaLoadWzArrowsEntitySurrogate : EntitySurrogate
    {
        public UniformAreaLoadWzArrowsEntitySurrogate(Entity entity)
            : base(entity)
        {
        }

        public BoundingBoxData BoundingBox { get; set; }
        public EyeshotEditor Editor { get; set; }
        public Mesh PlateMesh { get; set; }
        public Color ArrowsColor { get; set; }
        public double VisualOrder { get; set; }
        public double Scale { get; set; }
        public double WzLoadValue { get; set; }
        public double MaxAbsWzLoadValue { get; set; }
        public double LayerOffset { get; set; }

        /// <summary>
        /// Uses the main constructor because the serialization constructor of the entity leaves
        /// BoundingBox, Editor and PlateMesh unset.
        /// </summary>
        protected override Entity ConvertToObject()
        {
            var entity = new UniformAreaLoadWzArrowsEntity(BoundingBox, Editor, PlateMesh)
            {
                ArrowsColor = ArrowsColor,
                VisualOrder = VisualOrder,
                CustomScale = Scale,
                WzLoadValue = WzLoadValue,
                MaxAbsWzLoadValue = MaxAbsWzLoadValue,
                LayerOffset = LayerOffset
            };

            CopyDataToObject(entity);

            return entity;
        }

        protected override void CopyDataFromObject(Entity entity)
        {
            // Only an arrows entity fills the extra fields; for any other entity they keep their
            // defaults. Base data is copied in every case.
            if (entity is UniformAreaLoadWzArrowsEntity loadsWzArrowsEntity)
            {
                BoundingBox = loadsWzArrowsEntity.BoundingBox;
                Editor = loadsWzArrowsEntity.Editor;
                PlateMesh = loadsWzArrowsEntity.PlateMesh;
                WzLoadValue = loadsWzArrowsEntity.WzLoadValue;
                VisualOrder = loadsWzArrowsEntity.VisualOrder;
                MaxAbsWzLoadValue = loadsWzArrowsEntity.MaxAbsWzLoadValue;
                ArrowsColor = loadsWzArrowsEntity.ArrowsColor;
                Scale = loadsWzArrowsEntity.CustomScale;
                LayerOffset = loadsWzArrowsEntity.LayerOffset;
            }

            base.CopyDataFromObject(entity);
        }
    }
}
