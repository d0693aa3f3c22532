/*
 * Describes a drawn triangle mesh filled by SetContent from points and triangle indexes, colored
 * with an optional opacity, moved by nullable translate and scale vectors, and frozen via Freeze.
 */
using System.Collections.Generic;
using System.Windows.Media;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    public interface IMeshDrawingResult : IDrawingResult
    {
        void SetColor(Color color, double? opacity);

        void SetTransforms(Vector3D2? translateVector, Vector3D2? scaleVector);

        void SetContent(IEnumerable<Point3D> points, IEnumerable<int> triangleIndexes);

        IEnumerable<Point3D> Positions { get; }

        IEnumerable<int> Indexes { get; }

        void Freeze();
    }
}
