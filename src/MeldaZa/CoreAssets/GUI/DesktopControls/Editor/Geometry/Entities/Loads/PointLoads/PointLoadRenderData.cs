namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.PointLoads
{
    using devDept.Geometry;

    /// <summary>
    /// Per-geometry contribution to one point-load marker.
    /// </summary>
    public sealed class PointLoadRenderData
    {
        /// <summary>
        /// Gets or sets insertion point.
        /// </summary>
        public Point3D Position { get; set; }

        /// <summary>
        /// Gets or sets the force along local X applied at <see cref="Position"/>.
        /// </summary>
        public double Px { get; set; }

        /// <summary>
        /// Gets or sets the force along local Y applied at <see cref="Position"/>.
        /// </summary>
        public double Py { get; set; }

        /// <summary>
        /// Gets or sets the force along local Z applied at <see cref="Position"/>.
        /// </summary>
        public double Pz { get; set; }

        /// <summary>
        /// Gets or sets local X moment applied at <see cref="Position"/>.
        /// </summary>
        public double Mx { get; set; }

        /// <summary>
        /// Gets or sets local Y moment applied at <see cref="Position"/>.
        /// </summary>
        public double My { get; set; }

        /// <summary>
        /// Gets or sets local Z moment applied at <see cref="Position"/>.
        /// </summary>
        public double Mz { get; set; }
    }
}
