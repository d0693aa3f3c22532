/*
 * Settings bag for one arrow: a size factor, an offset, a rotation about one axis, plus direction,
 * origin alignment and head type.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads
{
    public sealed class ArrowParameters
    {
        public double Factor { get; set; }

        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
        public double OffsetZ { get; set; }
        public double RotationAngleDeg { get; set; }
        public EntityGeometryAxis RotationAxis { get; set; }

        public ArrowDirection Direction { get; set; }
        public ArrowOriginAlignment OriginAlignment { get; set; }
        public HeadType HeadType { get; set; }

        /// <summary>
        /// Copies every property by assignment into a new instance. Any property added to the class
        /// must also be added here, or clones will silently drop it.
        /// </summary>
        public ArrowParameters Clone()
        {
            return new ArrowParameters()
            {
                Factor = this.Factor,
                OffsetX = this.OffsetX,
                OffsetY = this.OffsetY,
                OffsetZ = this.OffsetZ,
                RotationAngleDeg = this.RotationAngleDeg,
                RotationAxis = this.RotationAxis,
                Direction = this.Direction,
                OriginAlignment = this.OriginAlignment,
                HeadType = this.HeadType

            };
        }
    }
}
