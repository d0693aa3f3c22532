/*
 * Per-load input for the area load factory: the loaded area's mesh and bounding box, three load
 * components, and an inside test and shift flag for the in-plane grid.
 */
using System;

using devDept.Eyeshot.Entities;
using devDept.Geometry;
using MeldaZa.CoreAssets.Geometry.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.UniformAreaLoads
{
	public sealed class UniformAreaLoadRenderData
	{
		public Mesh OriginalMesh { get; set; }
		public BoundingBoxData BoundingBoxData { get; set; }
		public double Wx { get; set; }
		public double Wy { get; set; }
		public double Wz { get; set; }
		public bool ShouldShiftArrows { get; set; }
		public Predicate<Point3D> IsInsideShape { get; set; }
	}
}
