// Stand-in for ClipperLib (Clipper 6): the polygon clipping and offsetting API the geometry helpers call,
// handing the work to Clipper2 (Clipper2Lib).
using System;
using System.Collections.Generic;
using System.Linq;
using C2 = Clipper2Lib;

namespace ClipperLib
{
	public struct IntPoint : IEquatable<IntPoint>
	{
		public long X;
		public long Y;

		public IntPoint(long x, long y)
		{
			X = x;
			Y = y;
		}

		public static bool operator ==(IntPoint a, IntPoint b) => a.X == b.X && a.Y == b.Y;

		public static bool operator !=(IntPoint a, IntPoint b) => !(a == b);

		public bool Equals(IntPoint other) => this == other;

		public override bool Equals(object obj) => obj is IntPoint other && this == other;

		public override int GetHashCode() => X.GetHashCode() * 397 ^ Y.GetHashCode();
	}

	public enum ClipType
	{
		ctIntersection,
		ctUnion,
		ctDifference,
	}

	public enum PolyType
	{
		ptSubject,
		ptClip,
	}

	public enum PolyFillType
	{
		pftEvenOdd,
	}

	public enum JoinType
	{
		jtMiter,
	}

	public enum EndType
	{
		etClosedPolygon,
	}

	internal static class Convert
	{
		public static C2.Path64 ToPath64(IEnumerable<IntPoint> path)
		{
			return new C2.Path64(path.Select(p => new C2.Point64(p.X, p.Y)));
		}

		public static void CopyTo(C2.Paths64 paths, List<List<IntPoint>> solution)
		{
			solution.Clear();
			foreach (var path in paths)
				solution.Add(path.Select(p => new IntPoint(p.X, p.Y)).ToList());
		}
	}

	/// <summary>Boolean operations on closed integer polygons (init options: 2 strictly simple, 4 preserve collinear).</summary>
	public class Clipper
	{
		private readonly C2.Paths64 subjects = new C2.Paths64();
		private readonly C2.Paths64 clips = new C2.Paths64();

		/// <summary>
		/// Option bit 1, which reverses the orientation of the output in Clipper 6, is ignored
		/// here.
		/// </summary>
		public Clipper(int initOptions = 0)
		{
			StrictlySimple = (initOptions & 2) != 0;
			PreserveCollinear = (initOptions & 4) != 0;
		}

		/// <summary>Kept for the callers; Clipper2 has no such switch.</summary>
		public bool StrictlySimple { get; set; }

		public bool PreserveCollinear { get; set; }

		public bool AddPath(List<IntPoint> path, PolyType polyType, bool closed)
		{
			// Clipper 6 throws when an open path is added as a clip and drops repeated points
			// before this count; this stub counts the raw points and adds every path as a closed
			// polygon.
			if (path.Count < (closed ? 3 : 2))
				return false;
			// The callers only add closed paths.
			(polyType == PolyType.ptSubject ? subjects : clips).Add(Convert.ToPath64(path));
			return true;
		}

		public bool AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed)
		{
			bool added = false;
			foreach (var path in paths)
			{
				if (AddPath(path, polyType, closed))
					added = true;
			}
			return added;
		}

		public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType fillType)
		{
			return Execute(clipType, solution, fillType, fillType);
		}

		public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType subjFillType, PolyFillType clipFillType)
		{
			var clipper = new C2.Clipper64
			{
				PreserveCollinear = PreserveCollinear,
			};
			clipper.AddSubject(subjects);
			clipper.AddClip(clips);

			C2.ClipType type;
			switch (clipType)
			{
				case ClipType.ctIntersection: type = C2.ClipType.Intersection; break;
				case ClipType.ctUnion: type = C2.ClipType.Union; break;
				default: type = C2.ClipType.Difference; break;
			}

			var result = new C2.Paths64();
			// On failure the solution keeps its old contents, whereas Clipper 6 clears it at the
			// start of Execute.
			if (!clipper.Execute(type, C2.FillRule.EvenOdd, result))
				return false;
			Convert.CopyTo(result, solution);
			return true;
		}
	}

	/// <summary>Offsets closed integer polygons; a miter limit below 2 counts as 2.</summary>
	public class ClipperOffset
	{
		private readonly C2.ClipperOffset offset;

		public ClipperOffset(double miterLimit, double arcTolerance)
		{
			offset = new C2.ClipperOffset(Math.Max(2.0, miterLimit), arcTolerance);
		}

		public void AddPath(List<IntPoint> path, JoinType joinType, EndType endType)
		{
			offset.AddPath(Convert.ToPath64(path), C2.JoinType.Miter, C2.EndType.Polygon);
		}

		public void Execute(ref List<List<IntPoint>> solution, double delta)
		{
			var result = new C2.Paths64();
			offset.Execute(delta, result);
			Convert.CopyTo(result, solution);
		}
	}
}
