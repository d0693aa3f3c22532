/*
 * Carries the result of a geometry operation: the shape data produced and the corresponding NTS
 * geometry, which may be left unset.
 */
using NetTopologySuite.Geometries;
using MeldaZa.CoreAssets.Geometry.Data;
using System.Collections.Generic;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;

using Geometry = NetTopologySuite.Geometries.Geometry;

public sealed class NetTopologyResult
{
    public List<ShapeData> Shapes { get; } = new List<ShapeData>();
    public Geometry Geometry { get; set; }
}
