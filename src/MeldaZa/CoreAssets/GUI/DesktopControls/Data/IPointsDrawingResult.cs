using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    public interface IPointsDrawingResult : IDrawingResult
    {
        /// <summary>
        /// Positions are located in the drawin plane.
        /// </summary>
        IEnumerable<Point3D> Points { get; set; }

        /// <summary>
        /// Points size in device independent pixels.
        /// </summary>
        double PointSize { get; set; }

        Color PointColor { get; set; }

        /// <summary>
        /// Visibility is changed through the model editor control passed in, not through a property
        /// on this result.
        /// </summary>
        void ChangeVisibility(IModelEditorControl modelEditorControl, Visibility visibility);
    }
}
