/*
 * Extension helpers over the wall storage model that find load assignments by load case, test
 * whether load, support and spring values are empty or equal, and inspect or move axis-aligned
 * linear objects. Orientation is decided by IsHorizontal and IsVertical with an absolute tolerance
 * of 0.0001, and most geometry helpers branch on that result. The helpers that cannot place a line
 * that is neither horizontal nor vertical throw InvalidOperationException. Load lookups match the
 * load case with ordinal string equality and take the first assignment that matches.
 */
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LinearAreaLoads;
using MeldaZa.CoreAssets.Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel
{
	public static class DefinitionsHelper
	{
		private static readonly LinearAreaLoadCalculator linearAreaLoadCalculator = new LinearAreaLoadCalculator();

		public static bool HasPointLoads(this INode node)
		{
			// A null PointLoads collection makes the lifted comparison false, so a null list and
			// an empty list both report no point loads.
			if (!(node.NodeAssignments.PointLoads?.Count > 0))
			{
				return false;
			}
			return true;
		}

		public static bool HasPointLoadForLoadCase(this INode node, string loadCase)
		{
			if (node.NodeAssignments.PointLoads == null)
			{
				return false;
			}
			// string.Equals is ordinal and case-sensitive, and a null loadCase matches only
			// assignments whose LoadCase is also null.
			return node.NodeAssignments.PointLoads.Any(a => string.Equals(a.LoadCase, loadCase));
		}

		public static bool IsEmpty(this IPointLoadAssignment assignment)
		{
			if (assignment == null)
			{
				throw new ArgumentNullException("assignment");
			}
			// Every component has to be exactly 0.0 for the load to count as empty, with Ez
			// included. A tiny non-zero value such as 1e-12 makes the assignment non-empty.
			if (assignment.Px == 0.0 && assignment.Py == 0.0 && assignment.Pz == 0.0 && assignment.Ez == 0.0 && assignment.Mx == 0.0 && assignment.My == 0.0)
			{
				return assignment.Mz == 0.0;
			}
			return false;
		}

		public static bool IsEmpty(this ILinearAreaLoadAssignment assignment)
		{
			if (assignment == null)
			{
				throw new ArgumentNullException("assignment");
			}
			// All eight top and bottom components, including TopY and BottomY, must be exactly
			// zero.
			if (assignment.TopWx == 0.0 && assignment.BottomWx == 0.0 && assignment.TopY == 0.0 && assignment.BottomY == 0.0 && assignment.TopWy == 0.0 && assignment.BottomWy == 0.0 && assignment.TopWz == 0.0)
			{
				return assignment.BottomWz == 0.0;
			}
			return false;
		}

		public static bool IsVerticalOnly(this ILinearAreaLoadAssignment assignment)
		{
			if (assignment == null)
			{
				throw new ArgumentNullException("assignment");
			}
			// This is true only when both TopY and BottomY are non-zero and every other component
			// is exactly zero. If either Y end is zero the load is not treated as vertical-only.
			if (assignment.TopWx == 0.0 && assignment.BottomWx == 0.0 && assignment.TopY != 0.0 && assignment.BottomY != 0.0 && assignment.TopWy == 0.0 && assignment.BottomWy == 0.0 && assignment.TopWz == 0.0)
			{
				return assignment.BottomWz == 0.0;
			}
			return false;
		}

		public static bool IsEmpty(this IUniformLineLoadAssignment assignment)
		{
			if (assignment == null)
			{
				throw new ArgumentNullException("assignment");
			}
			if (assignment.Eccentricity == 0.0 && assignment.Wx == 0.0 && assignment.Wy == 0.0)
			{
				return assignment.Wz == 0.0;
			}
			return false;
		}

		public static bool IsEmpty(this IUniformAreaLoadAssignment assignment)
		{
			if (assignment == null)
			{
				throw new ArgumentNullException("assignment");
			}
			if (assignment.Wx == 0.0 && assignment.Wy == 0.0)
			{
				return assignment.Wz == 0.0;
			}
			return false;
		}

		public static bool HasUniformLineLoads(this ILinearObject linearObject)
		{
			return linearObject.Assignments.UniformLineLoads.Any();
		}

		public static IPointLoadAssignment FindPointLoad(this INode node, string loadCase)
		{
			// Returns the first assignment whose LoadCase matches, or null when none do. Later
			// duplicates for the same case are ignored here and in the other Find methods.
			return node.NodeAssignments.PointLoads.FirstOrDefault(a => string.Equals(a.LoadCase, loadCase));
		}

		public static IUniformLineLoadAssignment FindUniformLineLoad(this ILinearObject linearObject, string loadCase)
		{
			return linearObject.Assignments.UniformLineLoads.FirstOrDefault(a => string.Equals(a.LoadCase, loadCase));
		}

		public static IUniformAreaLoadAssignment FindUniformAreaLoad(this Plate plate, string loadCase)
		{
			return plate.Assignments.UniformAreaLoadAssignments.FirstOrDefault(a => string.Equals(a.LoadCase, loadCase));
		}

		public static ILinearAreaLoadAssignment FindLinearAreaLoad(this Plate plate, string loadCase)
		{
			return plate.Assignments.LinearAreaLoadAssignments.FirstOrDefault(a => string.Equals(a.LoadCase, loadCase));
		}

		/// <summary>
		/// The results start at zero, so an empty node list or a load case with no assignments
		/// gives 0 for both outputs.
		/// </summary>
		public static void GetMaxPointLoads(IEnumerable<INode> nodes, string loadCase, out double maxForce, out double maxMoment)
		{
			double num = 0.0;
			double num2 = 0f;
			maxMoment = num;
			maxForce = num2;
			foreach (INode node in nodes)
			{
				IPointLoadAssignment pointLoad = node.FindPointLoad(loadCase);
				if (pointLoad != null)
				{
					// The force components and moment components are tracked separately by
					// absolute value, and Ez plays no part. For example, Px = -5, Pz = 3 and My =
					// -2 give maxForce 5 and maxMoment 2.
					maxForce = Math.Max(maxForce, Math.Abs(pointLoad.Px));
					maxForce = Math.Max(maxForce, Math.Abs(pointLoad.Py));
					maxForce = Math.Max(maxForce, Math.Abs(pointLoad.Pz));
					maxMoment = Math.Max(maxMoment, Math.Abs(pointLoad.Mx));
					maxMoment = Math.Max(maxMoment, Math.Abs(pointLoad.My));
					maxMoment = Math.Max(maxMoment, Math.Abs(pointLoad.Mz));
				}
			}
		}

		/// <summary>
		/// This works like GetMaxPointLoads. It takes the largest absolute Wx, Wy or Wz over the
		/// first matching line load of each object and stays at 0 when no object has one.
		/// </summary>
		public static void GetMaxLineLoad(IEnumerable<ILinearObject> linearObject, string loadCase, out double maxForce)
		{
			maxForce = 0.0;
			foreach (ILinearObject item in linearObject)
			{
				IUniformLineLoadAssignment uniformLineLoad = item.FindUniformLineLoad(loadCase);
				if (uniformLineLoad != null)
				{
					maxForce = Math.Max(maxForce, Math.Abs(uniformLineLoad.Wx));
					maxForce = Math.Max(maxForce, Math.Abs(uniformLineLoad.Wy));
					maxForce = Math.Max(maxForce, Math.Abs(uniformLineLoad.Wz));
				}
			}
		}

		public static IEnumerable<Plate> GetOrderedPlatesForLoadCase(this WallStorageModel storage, string loadCase)
		{
			// Only plates with a uniform or linear area load in the case are kept. Ordering
			// descending on the Solid test puts solid plates first, and then Order ascends within
			// each group. ToList materializes the result, so later changes to storage.Plates do
			// not affect it.
			return (from a in storage.Plates
				where FindUniformAreaLoad(a, loadCase) != null || FindLinearAreaLoad(a, loadCase) != null
				orderby a.Assignments.PlateType == ShapeType.Solid descending, a.Assignments.Order
				select a).ToList();
		}

		/// <summary>
		/// The line moves to the coordinate value and keeps its length. Across its axis it is
		/// shifted, and along its axis it is centred on value. The method returns false when the
		/// line is already in place and true after it has moved it.
		/// </summary>
		public static bool AlignLinearObject(this ILinearObject me, double value, bool isX)
		{
			if (me == null)
			{
				throw new ArgumentNullException("linearObject");
			}
			// GetStartCoordinate runs before any branch and throws InvalidOperationException for a
			// line that is neither horizontal nor vertical. A zero-length line passes both tests,
			// and the horizontal branches are tried first.
			double num = value - me.GetStartCoordinate();
			if (me.IsHorizontal() & isX)
			{
				if (num == 0.0)
				{
					return false;
				}
				// A horizontal line with isX set is moved perpendicular to itself: both Y values
				// shift by the same amount so the line sits at Y = value.
				me.StartPoint = new Point(me.StartPoint.X, me.StartPoint.Y + num);
				me.EndPoint = new Point(me.EndPoint.X, me.EndPoint.Y + num);
			}
			else if (me.IsHorizontal() && !isX)
			{
				// A horizontal line with isX false is centred at X = value using half its length.
				// For example, (0,5)-(4,5) with value 10 becomes (8,5)-(12,5), and the start
				// always ends up at the lower X.
				double num2 = Math.Abs(me.EndPoint.X - me.StartPoint.X) / 2.0;
				if (value - num2 == me.StartPoint.X && value + num2 == me.EndPoint.X)
				{
					return false;
				}
				me.StartPoint = new Point(value - num2, me.StartPoint.Y);
				me.EndPoint = new Point(value + num2, me.EndPoint.Y);
			}
			else if (me.IsVertical() & isX)
			{
				double num3 = Math.Abs(me.EndPoint.Y - me.StartPoint.Y) / 2.0;
				// The exact floating-point comparison reports no change only when both ends
				// already sit precisely at value minus and plus the half length.
				if (value - num3 == me.StartPoint.Y && value + num3 == me.EndPoint.Y)
				{
					return false;
				}
				me.StartPoint = new Point(me.StartPoint.X, value - num3);
				me.EndPoint = new Point(me.EndPoint.X, value + num3);
			}
			else if (me.IsVertical() && !isX)
			{
				if (num == 0.0)
				{
					return false;
				}
				// A vertical line with isX false is shifted along X so that it sits at X = value.
				me.StartPoint = new Point(me.StartPoint.X + num, me.StartPoint.Y);
				me.EndPoint = new Point(me.EndPoint.X + num, me.EndPoint.Y);
			}
			return true;
		}

		public static void MergeSupport(this ISupportDefinition baseSupport, ISupportDefinition otherSupport)
		{
			if (baseSupport == null)
			{
				throw new ArgumentNullException("baseSupport");
			}
			if (otherSupport == null)
			{
				throw new ArgumentNullException("otherSupport");
			}
			// Each flag is OR-ed, so restraints can be added from otherSupport but are never
			// removed. For example, a base with only Rx merged with one that has Dz ends with both
			// Rx and Dz.
			baseSupport.Rx = baseSupport.Rx || otherSupport.Rx;
			baseSupport.Ry = baseSupport.Ry || otherSupport.Ry;
			baseSupport.Rz = baseSupport.Rz || otherSupport.Rz;
			baseSupport.Dx = baseSupport.Dx || otherSupport.Dx;
			baseSupport.Dy = baseSupport.Dy || otherSupport.Dy;
			baseSupport.Dz = baseSupport.Dz || otherSupport.Dz;
		}

		public static Point GetPointAtCoordinate(this ILinearObject linearObject, double x, double y)
		{
			if (linearObject == null)
			{
				throw new ArgumentNullException("linearObject");
			}
			// A horizontal line keeps its own Y and takes x, and a vertical line keeps its own X
			// and takes y. The coordinate that does not apply is ignored, and nothing checks that
			// the point lies inside the segment.
			if (linearObject.IsHorizontal())
			{
				return new Point(x, linearObject.StartPoint.Y);
			}
			if (linearObject.IsVertical())
			{
				return new Point(linearObject.StartPoint.X, y);
			}
			throw new InvalidOperationException("Invalid range");
		}

		public static Point GetPointAtCoordinate(this ILinearObject linearObject, double x)
		{
			if (linearObject == null)
			{
				throw new ArgumentNullException("linearObject");
			}
			if (linearObject.IsHorizontal())
			{
				return new Point(x, linearObject.StartPoint.Y);
			}
			if (linearObject.IsVertical())
			{
				// In this overload the single value is read along the line's own axis, so for a
				// vertical line it becomes the Y coordinate.
				return new Point(linearObject.StartPoint.X, x);
			}
			throw new InvalidOperationException("Invalid range");
		}

		public static double GetStartCoordinate(this ILinearObject linearObject)
		{
			if (linearObject == null)
			{
				throw new ArgumentNullException("linearObject");
			}
			// The returned coordinate is the constant one across the line: Y for a horizontal line
			// and X for a vertical one.
			if (linearObject.IsHorizontal())
			{
				return linearObject.StartPoint.Y;
			}
			if (linearObject.IsVertical())
			{
				return linearObject.StartPoint.X;
			}
			throw new InvalidOperationException("Invalid range");
		}

		/// <summary>
		/// This gives the same result as GetStartCoordinate for every input.
		/// </summary>
		public static double GetAxisStart(this ILinearObject linearObject)
		{
			if (linearObject == null)
			{
				throw new ArgumentNullException("linearObject");
			}
			if (linearObject.IsHorizontal())
			{
				return linearObject.StartPoint.Y;
			}
			if (linearObject.IsVertical())
			{
				return linearObject.StartPoint.X;
			}
			throw new InvalidOperationException("Invalid range");
		}

		public static Interval GetCoordinateRange(this ILinearObject linearObject)
		{
			if (linearObject == null)
			{
				throw new ArgumentNullException("linearObject");
			}
			// The interval is built from start and end as stored, without reordering. Any line
			// that is not horizontal, diagonal ones included, gets its Y range.
			if (linearObject.IsHorizontal())
			{
				return new Interval(linearObject.StartPoint.X, linearObject.EndPoint.X);
			}
			return new Interval(linearObject.StartPoint.Y, linearObject.EndPoint.Y);
		}

		public static bool IsSameLocation(this ILinearObject me, ILinearObject other)
		{
			if (me == null)
			{
				throw new ArgumentNullException("me");
			}
			if (other == null)
			{
				throw new ArgumentNullException("other");
			}
			// The two lines must have matching orientation flags, and their constant coordinates
			// must agree within 0.0001 before the along-axis ranges are compared. Two lines that
			// are both neither horizontal nor vertical reach GetStartCoordinate and throw there.
			if (me.IsHorizontal() != other.IsHorizontal() || me.IsVertical() != other.IsVertical())
			{
				return false;
			}
			if (Math.Abs(me.GetStartCoordinate() - other.GetStartCoordinate()) > 0.0001)
			{
				return false;
			}
			return me.GetCoordinateRange().DefinesSameRange(other.GetCoordinateRange());
		}

		public static Point RoundPoint(Point node)
		{
			// Rounds to 5 decimals with Math.Round's default midpoint-to-even rule.
			return new Point(Math.Round(node.X, 5), Math.Round(node.Y, 5));
		}

		public static void NormalizeDirection(this ILinearObject line)
		{
			// After this call a horizontal line runs from lower to higher X and a vertical one
			// from lower to higher Y. Both points are rounded only when they are swapped, and an
			// already ordered line is left unrounded.
			if (line.IsHorizontal() && line.StartPoint.X > line.EndPoint.X)
			{
				Point point = line.StartPoint;
				line.StartPoint = RoundPoint(line.EndPoint);
				line.EndPoint = RoundPoint(point);
			}
			if (line.IsVertical() && line.StartPoint.Y > line.EndPoint.Y)
			{
				Point startPoint = line.StartPoint;
				line.StartPoint = RoundPoint(line.EndPoint);
				line.EndPoint = RoundPoint(startPoint);
			}
		}

		public static void SetStartWithLength(this ILinearObject linearObject, Point value, double length)
		{
			// Orientation is read before StartPoint is replaced, because moving the start alone
			// would change the result of the tests.
			bool isVertical = linearObject.IsVertical();
			bool isHorizontal = linearObject.IsHorizontal();
			linearObject.StartPoint = value;
			Point startPoint = new Point(value);
			if (isVertical)
			{
				// A negative length puts the end before the start, and NormalizeDirection then
				// swaps them. For example, a horizontal start of (2,0) with length -3 gives
				// (-1,0)-(2,0).
				startPoint.Y += length;
			}
			if (isHorizontal)
			{
				startPoint.X += length;
			}
			linearObject.EndPoint = startPoint;
			linearObject.NormalizeDirection();
		}

		public static Point GetMinPoint(this ILinearObject linearObject)
		{
			if (linearObject == null)
			{
				throw new ArgumentNullException("linearObject");
			}
			// The vertical test runs first, so a zero-length line takes this branch. When the
			// coordinates are equal the start point is returned, and a diagonal line gets
			// default(Point).
			if (linearObject.IsVertical())
			{
				if (linearObject.StartPoint.Y <= linearObject.EndPoint.Y)
				{
					return linearObject.StartPoint;
				}
				return linearObject.EndPoint;
			}
			if (linearObject.IsHorizontal())
			{
				if (linearObject.StartPoint.X <= linearObject.EndPoint.X)
				{
					return linearObject.StartPoint;
				}
				return linearObject.EndPoint;
			}
			return default(Point);
		}

		public static Point GetMaxPoint(this ILinearObject linearObject)
		{
			if (linearObject == null)
			{
				throw new ArgumentNullException("linearObject");
			}
			if (linearObject.IsVertical())
			{
				// This mirrors GetMinPoint. When the coordinates are equal the end point is
				// returned, and a diagonal line again gets default(Point).
				if (linearObject.StartPoint.Y <= linearObject.EndPoint.Y)
				{
					return linearObject.EndPoint;
				}
				return linearObject.StartPoint;
			}
			if (linearObject.IsHorizontal())
			{
				if (linearObject.StartPoint.X <= linearObject.EndPoint.X)
				{
					return linearObject.EndPoint;
				}
				return linearObject.StartPoint;
			}
			return default(Point);
		}

		public static bool IsHorizontal(this ILinearObject linearObject)
		{
			if (linearObject == null)
			{
				throw new ArgumentNullException("linearObject");
			}
			// The tolerance is absolute, so a line whose Y values differ by less than 0.0001
			// counts as horizontal whatever its length.
			return Math.Abs(linearObject.StartPoint.Y - linearObject.EndPoint.Y) < 0.0001;
		}

		public static bool IsVertical(this ILinearObject linearObject)
		{
			if (linearObject == null)
			{
				throw new ArgumentNullException("linearObject");
			}
			return Math.Abs(linearObject.StartPoint.X - linearObject.EndPoint.X) < 0.0001;
		}

		public static bool ValuesEqual(this IConcreteDefinition baseDefinition, IConcreteDefinition other)
		{
			// Doubles are compared with exact ==. When either side is null the result is false,
			// even when both are null, and the other ValuesEqual overloads follow the same rule.
			if (baseDefinition != null && other != null)
			{
				if (baseDefinition.CompressiveStrength == other.CompressiveStrength && baseDefinition.DensityAndUnitWeight == other.DensityAndUnitWeight && baseDefinition.PoissonRatio == other.PoissonRatio && baseDefinition.YoungModulus == other.YoungModulus)
				{
					return baseDefinition.IsPrecast == other.IsPrecast;
				}
				return false;
			}
			return false;
		}

		public static bool ValuesEqual(this IReinforcementDefinition baseDefinition, IReinforcementDefinition other)
		{
			if (baseDefinition != null && other != null)
			{
				if (baseDefinition.YoungModulus == other.YoungModulus)
				{
					return baseDefinition.YieldStrength == other.YieldStrength;
				}
				return false;
			}
			return false;
		}

		public static bool ValuesEqual(this IPlateCrackingCoefficientDefinition baseDefinition, IPlateCrackingCoefficientDefinition other)
		{
			if (baseDefinition != null && other != null)
			{
				if (baseDefinition.UltimateInPlane == other.UltimateInPlane && baseDefinition.ServiceInPlane == other.ServiceInPlane && baseDefinition.UltimateOutOfPlane == other.UltimateOutOfPlane)
				{
					return baseDefinition.ServiceOutOfPlane == other.ServiceOutOfPlane;
				}
				return false;
			}
			return false;
		}

		public static bool ValuesEqual(this ISpringDefinition baseDefinition, ISpringDefinition other)
		{
			if (baseDefinition != null && other != null)
			{
				if (baseDefinition.Dx == other.Dx && baseDefinition.Dy == other.Dy && baseDefinition.Dz == other.Dz && baseDefinition.Rx == other.Rx && baseDefinition.Ry == other.Ry)
				{
					return baseDefinition.Rz == other.Rz;
				}
				return false;
			}
			return false;
		}

		public static bool ValuesEqual(this ISupportDefinition baseDefinition, ISupportDefinition other)
		{
			if (baseDefinition != null && other != null)
			{
				if (baseDefinition.Rx == other.Rx && baseDefinition.Ry == other.Ry && baseDefinition.Rz == other.Rz && baseDefinition.Dx == other.Dx && baseDefinition.Dy == other.Dy)
				{
					return baseDefinition.Dz == other.Dz;
				}
				return false;
			}
			return false;
		}

		public static bool HasNoRestraint(this ISupportDefinition baseDefinition)
		{
			// This is true only when all six restraint flags are false.
			if (!baseDefinition.Dx && !baseDefinition.Dy && !baseDefinition.Dz && !baseDefinition.Rx && !baseDefinition.Ry)
			{
				return !baseDefinition.Rz;
			}
			return false;
		}

		public static bool IsZeroStiffness(this ISpringDefinition baseDefinition)
		{
			// This is true only when all six spring stiffness values are exactly 0.0.
			if (baseDefinition.Dx == 0.0 && baseDefinition.Dy == 0.0 && baseDefinition.Dz == 0.0 && baseDefinition.Rx == 0.0 && baseDefinition.Ry == 0.0)
			{
				return baseDefinition.Rz == 0.0;
			}
			return false;
		}

		public static bool ValuesEqual(this IPlateDesignCriteriaDefinition baseDefinition, IPlateDesignCriteriaDefinition other)
		{
			if (baseDefinition != null && other != null)
			{
				if (baseDefinition.Courtains == other.Courtains && baseDefinition.AllowOneCourtainInThickWalls == other.AllowOneCourtainInThickWalls && baseDefinition.ReinforcementMinRatioHorizontal == other.ReinforcementMinRatioHorizontal && baseDefinition.ReinforcementMinRatioVertical == other.ReinforcementMinRatioVertical && baseDefinition.ReinforcementMaxRatioHorizontal == other.ReinforcementMaxRatioHorizontal && baseDefinition.ReinforcementMaxRatioVertical == other.ReinforcementMaxRatioVertical && baseDefinition.AllowMinimumRatioBelowCode == other.AllowMinimumRatioBelowCode && baseDefinition.BackCourtainLocationHorizontal == other.BackCourtainLocationHorizontal && baseDefinition.BackCourtainLocationVertical == other.BackCourtainLocationVertical && baseDefinition.FrontCourtainLocationHorizontal == other.FrontCourtainLocationHorizontal)
				{
					return baseDefinition.FrontCourtainLocationVertical == other.FrontCourtainLocationVertical;
				}
				return false;
			}
			return false;
		}

		public static bool ValuesEqual(this IStiffenerDefinition baseDefinition, IStiffenerDefinition other)
		{
			if (baseDefinition != null && other != null)
			{
				// The four labels are compared through ModelHelper.LabelEquals, and the section
				// dimensions and SectionType are compared exactly.
				return ModelHelper.LabelEquals(baseDefinition.ConcreteLabel, other.ConcreteLabel) && ModelHelper.LabelEquals(baseDefinition.ReinforcementLabel, other.ReinforcementLabel) && ModelHelper.LabelEquals(baseDefinition.CrackingCoefficientsLabel, other.CrackingCoefficientsLabel) && ModelHelper.LabelEquals(baseDefinition.DesignCriteriaLabel, other.DesignCriteriaLabel) && baseDefinition.DimensionB == other.DimensionB && baseDefinition.DimensionD == other.DimensionD && baseDefinition.FlangeThicknessLeft == other.FlangeThicknessLeft && baseDefinition.FlangeThicknessRight == other.FlangeThicknessRight && baseDefinition.FlangeWidthLeft == other.FlangeWidthLeft && baseDefinition.FlangeWidthRight == other.FlangeWidthRight && baseDefinition.FlangeProjection == other.FlangeProjection && baseDefinition.SectionType == other.SectionType;
			}
			return false;
		}

		public static bool ValuesEqual(this IStiffenerCrackingCoefficientDefinition baseDefinition, IStiffenerCrackingCoefficientDefinition other)
		{
			if (baseDefinition != null && other != null)
			{
				if (baseDefinition.Area == other.Area && baseDefinition.InertiaY == other.InertiaY && baseDefinition.InertiaZ == other.InertiaZ)
				{
					return baseDefinition.Torsion == other.Torsion;
				}
				return false;
			}
			return false;
		}

		public static bool ValuesEqual(this IStiffenerDesignCriteriaDefinition baseDefinition, IStiffenerDesignCriteriaDefinition other)
		{
			if (baseDefinition != null && other != null)
			{
				if (baseDefinition.CoverLongitudinalFrontBack == other.CoverLongitudinalFrontBack && baseDefinition.CoverLongitudinalLeftRight == other.CoverLongitudinalLeftRight && baseDefinition.CoverTransverseFrontBack == other.CoverTransverseFrontBack && baseDefinition.CoverTransverseLeftRight == other.CoverTransverseLeftRight && baseDefinition.Layout == other.Layout && baseDefinition.MaxReinforcementRatio == other.MaxReinforcementRatio)
				{
					return baseDefinition.MinReinforcementRatio == other.MinReinforcementRatio;
				}
				return false;
			}
			return false;
		}

		public static string GetRestraintLabel(this ISupportDefinition support)
		{
			if (support == null)
			{
				throw new ArgumentNullException("support");
			}
			// Restraint flags are written first and then displacement flags, each group with its
			// axis letters in x, y, z order. For example, Rx, Rz and Dy give "RxzDy", and a
			// support with no flags gives an empty string.
			string text = string.Empty;
			if (support.Rx || support.Ry || support.Rz)
			{
				text = text + "R" + (support.Rx ? "x" : "") + (support.Ry ? "y" : "") + (support.Rz ? "z" : "");
			}
			if (support.Dx || support.Dy || support.Dz)
			{
				text = text + "D" + (support.Dx ? "x" : "") + (support.Dy ? "y" : "") + (support.Dz ? "z" : "");
			}
			return text;
		}

		public static Point GetMidPoint(this ILinearObject range)
		{
			// The midpoint is the start plus half the vector from start to end. For (0,0)-(4,2)
			// that is (2,1).
			return range.StartPoint + Vector.Multiply(range.EndPoint - range.StartPoint, 0.5);
		}

		public static string GetNodeLabel(this INode node)
		{
			// The label is "N" followed by the node Id, so Id 7 gives "N7".
			return $"N{node.Id}";
		}

		public static bool HasSupportOrSpringLabel(this INode node)
		{
			// The result is true when either the spring label or the support label holds any
			// non-whitespace text.
			if (string.IsNullOrWhiteSpace(node.NodeAssignments.SpringLabel))
			{
				return !string.IsNullOrWhiteSpace(node.NodeAssignments.SupportLabel);
			}
			return true;
		}

		public static bool HasSupportLabel(this ILinearObject node)
		{
			return !string.IsNullOrWhiteSpace(node.Assignments.SupportLabel);
		}

		public static double GetLength(this ILinearObject line)
		{
			return line.StartPoint.DistanceTo(line.EndPoint);
		}
	}
}
