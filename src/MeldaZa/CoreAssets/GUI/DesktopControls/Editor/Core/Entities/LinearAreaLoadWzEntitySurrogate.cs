/*
 * Stores the state of a LinearAreaLoadWzArrowsEntity in flat properties and rebuilds an equivalent
 * arrows entity from them. CopyDataFromObject fills every property from the entity and then lets
 * the base class capture the common entity data. ConvertToObject passes the editor, both meshes
 * and the bounding box to the arrows constructor, sets the remaining values through the
 * initializer, and only then applies the base data with CopyDataToObject.
 */
using devDept.Eyeshot.Entities;
using devDept.Graphics;
using devDept.Serialization;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LinearAreaLoads;
using System.Drawing;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities
{
    /// <summary>
    ///     This entity surrogate adds the editor property, which is required to keep correct
    ///     data in all undos
    /// </summary>
    public sealed class LinearAreaLoadWzEntitySurrogate : EntitySurrogate
    {
        public LinearAreaLoadWzEntitySurrogate(Entity entity) : base(entity)
        {
        }

        public BoundingBoxData BoundingBox { get; set; }

        public EyeshotEditor Editor { get; set; }

        public Mesh PlateMesh { get; set; }

        public Mesh FullPlateMesh { get; set; }

        /// <summary>
        /// Receives the entity's CustomScale; the name differs here, but the value maps one to one
        /// in both directions.
        /// </summary>
        public Color ArrowsColor { get; set; }
        public double VisualOrder { get; set; }
        public double Scale { get; set; }

        public double UniformAreaLoadWzValue { get; set; }

        /// <summary>
        /// Kept so the rebuilt entity can evaluate the load along Y, together with
        /// YLocationOfZeroWz and MaxAbsWzLoadValue.
        /// </summary>
        public LinearAreaLoadData LinearAreaLoad { get; set; }
        public double MaxAbsWzLoadValue { get; set; }
        public double YLocationOfZeroWz { get; set; }
        public double UniformAreaLoadLayerOffset { get; set; }
        public double LinearAreaLoadLayerOffset { get; set; }

        protected override Entity ConvertToObject()
        {
            // The editor, plate meshes and bounding box are constructor arguments of the arrows
            // entity, so they must be filled on this surrogate before conversion; the other values
            // are plain property assignments.
            var entity = new LinearAreaLoadWzArrowsEntity(Editor, PlateMesh, FullPlateMesh, BoundingBox)
            {
                ArrowsColor = ArrowsColor,
                VisualOrder = VisualOrder,
                CustomScale = Scale,
                UniformAreaLoadWzValue = UniformAreaLoadWzValue,
                MaxAbsWzLoadValue = MaxAbsWzLoadValue,
                YLocationOfZeroWz = YLocationOfZeroWz,
                LinearAreaLoad = LinearAreaLoad,
                UniformAreaLoadLayerOffset = UniformAreaLoadLayerOffset,
                LinearAreaLoadLayerOffset = LinearAreaLoadLayerOffset
            };
            // Runs after the initializer, so the base entity data is applied to the fully built
            // instance.
            CopyDataToObject(entity);
            return entity;
        }

        protected override void CopyDataFromObject(Entity entity)
        {
            // For any other entity type the custom properties keep their current values and only
            // the base data is captured.
            if (entity is LinearAreaLoadWzArrowsEntity customAreaLoadEntity)
            {
                BoundingBox = customAreaLoadEntity.BoundingBox;
                Editor = customAreaLoadEntity.Editor;
                PlateMesh = customAreaLoadEntity.PlateMesh;
                FullPlateMesh = customAreaLoadEntity.FullPlateMesh;
                UniformAreaLoadWzValue = customAreaLoadEntity.UniformAreaLoadWzValue;
                VisualOrder = customAreaLoadEntity.VisualOrder;
                MaxAbsWzLoadValue = customAreaLoadEntity.MaxAbsWzLoadValue;
                ArrowsColor = customAreaLoadEntity.ArrowsColor;
                Scale = customAreaLoadEntity.CustomScale;
                YLocationOfZeroWz = customAreaLoadEntity.YLocationOfZeroWz;
                LinearAreaLoad = customAreaLoadEntity.LinearAreaLoad;
                UniformAreaLoadLayerOffset = customAreaLoadEntity.UniformAreaLoadLayerOffset;
                LinearAreaLoadLayerOffset = customAreaLoadEntity.LinearAreaLoadLayerOffset;
            }

            base.CopyDataFromObject(entity);
        }
    }
}
