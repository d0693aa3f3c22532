/*
 * Replaces the inherited circle approximation with a regular polygon rotated by Angle, after
 * clamping side count and radius.
 */
using System.Collections.Generic;
using System.Windows;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Visuals
{
    internal sealed class PlanarApproximatedRegularPolygonVisual3D : PlanarApproximatedCircleVisual3D
    {
        /// <summary>
        /// Angle defaults to 0.0, and any change runs the GeometryChanged callback.
        /// </summary>
        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register("Angle", typeof(double), typeof(PlanarApproximatedRegularPolygonVisual3D),  new PropertyMetadata(0.0, GeometryChanged));

        public double Angle
        {
            get => (double) GetValue(AngleProperty);
            set => SetValue(AngleProperty, value);
        }

        public override IList<Point3D> ApproximateCircle()
        {
            // At least three sides: a NumberOfSides of 0 or 2 still yields a triangle.
            var numSides = System.Math.Max(NumberOfSides, 3);
            // A Radius below 0.1, such as 0 or a negative value, becomes 0.1.
            var circleRadius = System.Math.Max(0.1, Radius);
            return GeometryHelper.CreateRegularPolygon3D(Center, circleRadius, numSides, Angle , true);
        }
    }
}
