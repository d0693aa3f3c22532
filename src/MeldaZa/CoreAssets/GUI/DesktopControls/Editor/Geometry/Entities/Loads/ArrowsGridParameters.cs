/*
 * Settings for laying out arrows in a grid, kept as X and Y pairs for count limit, available
 * length, spacing type and factor, alignment and offset, plus one shared Scale.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads
{
    public sealed class ArrowsGridParameters
    {
        public int MaxArrowsCountX { get; set; }
        public int MaxArrowsCountY { get; set; }

        public double AvailableLengthX { get; set; }
        public double AvailableLengthY { get; set; }

        public SpacingType SpacingTypeX { get; set; }
        public SpacingType SpacingTypeY { get; set; }

        public double SpacingFactorX { get; set; }
        public double SpacingFactorY { get; set; }

        public ArrowsAlignment ArrowsAlignmentX { get; set; }
        public ArrowsAlignment ArrowsAlignmentY { get; set; }

        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
        public double Scale { get; set; }

        /// <summary>
        /// Copies all thirteen properties by assignment. A new property left out here would come
        /// back as its type's default in every copy, so keep this list in step with the properties
        /// above.
        /// </summary>
        public ArrowsGridParameters Clone()
        {
            return new ArrowsGridParameters()
            {
                MaxArrowsCountX = this.MaxArrowsCountX,
                MaxArrowsCountY = this.MaxArrowsCountY,
                AvailableLengthX = this.AvailableLengthX,
                AvailableLengthY = this.AvailableLengthY,
                SpacingTypeX = this.SpacingTypeX,
                SpacingTypeY = this.SpacingTypeY,
                SpacingFactorX = this.SpacingFactorX,
                SpacingFactorY = this.SpacingFactorY,
                ArrowsAlignmentX = this.ArrowsAlignmentX,
                ArrowsAlignmentY = this.ArrowsAlignmentY,
                OffsetX = this.OffsetX,
                OffsetY = this.OffsetY,
                Scale = this.Scale
            };
        }
    }
}
