namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    /// <summary>
    /// Current dynamic input mode, i.e. how the input will be interpreted.
    /// </summary>
    public enum DynamicInputMode
    {
        /// <summary>
        /// Absolute world coordinates of the drawable object.
        /// </summary>
        Regular = 0,
        /// <summary>
        /// Coordinates relative to the position of the previous drawn object.
        /// </summary>
        Relative,
        /// <summary>
        /// Height and width relative to the position of the first item of the rectangle.
        /// </summary>
        RelativeRectangle,
        /// <summary>
        /// Radis is relative to the center of the circle.
        /// </summary>
        RelativeRadius,
        /// <summary>
        /// Absolute angle in the coordinate system of the drawing tool.
        /// </summary>
        Angle,
        /// <summary>
        /// Angle is relative to the null position of the angle, thus is the angle of a line segment or the angle with another segment of a polyline.
        /// </summary>
        RelativeAngle,
        /// <summary>
        /// Distance relative by an orthogonal vector to the previous point.
        /// </summary>
        Offset,
        /// <summary>
        /// Lenght relative to trajectory calculated by the ortho direction and the current cursor position
        /// </summary>
        OrthogonalLength,
    }

    /// <summary>
    /// Coordinate currently edited for a certain <see cref="DynamicInputMode" />.
    /// </summary>
    public enum DynamicInputCoordinateType
    {
        /// <summary>
        /// The first coordinate.
        /// </summary>
        CoordinateX,
        /// <summary>
        /// The second coordinate.
        /// </summary>
        CoordinateY,
    }

    /// <summary>
    /// The state in which input ended.
    /// </summary>
    public enum DynamicInputResultState
    {
        /// <summary>
        /// The tool handling input in "marking" state ("Pending") was "killed" abnormally from the outside.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// The input has been committed successfully.
        /// </summary>
        Commited,
        /// <summary>
        /// The input was canceled.
        /// </summary>
        Canceled,
    }
}
