/*
 * Serialization surrogate for UniformAreaLoadWxWyGridEntity. CopyDataFromObject captures the load
 * values, styling, region, editor and IsInsideShape predicate, then the base entity data.
 * ConvertToObject rebuilds the entity through its main constructor and initializer before applying
 * the base data with CopyDataToObject.
 */
using System;
using System.Drawing;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Serialization;
using MeldaZa.CoreAssets.Geometry.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities
{
    public sealed class UniformAreaLoadWxWyGridEntitySurrogate : EntitySurrogate
    {
        public double ArrowScale { get; set; } = 1.0;

        public UniformAreaLoadWxWyGridEntitySurrogate(Entity entity) : base(entity)
        {
        }

        /// <summary>
        /// The setters are private, so CopyDataFromObject is the only place these values are
        /// filled.
        /// </summary>
        public BoundingBoxData BoundingBox { get; private set; }
        public Predicate<Point3D> IsInsideShape { get; private set; }
        public EyeshotEditor Editor { get; private set; }
        public double WxLoadValue { get; private set; }
        public double WyLoadValue { get; private set; }
        public double VisualOrder { get; private set; }
        public Color ArrowColor { get; private set; }

        protected override Entity ConvertToObject()
        {
            // Region, predicate, editor and both load values are constructor arguments, while
            // color, scale and visual order are set afterwards.
            var uniformAreaLoadWxWyEntity = new UniformAreaLoadWxWyGridEntity(BoundingBox, IsInsideShape, Editor,
                WxLoadValue, WyLoadValue)
            {
                ArrowColor = ArrowColor,
                ArrowScale = ArrowScale,
                VisualOrder = VisualOrder
            };
            CopyDataToObject(uniformAreaLoadWxWyEntity);

            return uniformAreaLoadWxWyEntity;
        }

        protected override void CopyDataFromObject(Entity entity)
        {
            // For other entity types the custom values keep their defaults, with ArrowScale
            // staying at 1.0.
            if (entity is UniformAreaLoadWxWyGridEntity uniformAreaLoadEntity)
            {
                BoundingBox = uniformAreaLoadEntity.BoundingBox;
                IsInsideShape = uniformAreaLoadEntity.IsInsideShape;
                Editor = uniformAreaLoadEntity.Editor;
                WxLoadValue = uniformAreaLoadEntity.WxLoadValue;
                WyLoadValue = uniformAreaLoadEntity.WyLoadValue;
                VisualOrder = uniformAreaLoadEntity.VisualOrder;
                ArrowColor = uniformAreaLoadEntity.ArrowColor;
                ArrowScale = uniformAreaLoadEntity.ArrowScale;
            }

            base.CopyDataFromObject(entity);
        }
    }
}
