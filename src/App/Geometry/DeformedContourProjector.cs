/*
 * Moves 3D points by amounts derived from contour values, so that a result can be drawn as a
 * deformed shape. The constructor converts the result's final min and max into point units and
 * builds an IntervalProjection from them. It then rescales the factor by
 * options.DeformedContourScale and builds a second projection, which is the one kept. MovePoint
 * converts each value with the same unit factor, rounds it, projects it, and adds the result to
 * one coordinate of the point. ComputeProjection maps the value range to target offsets: the end
 * with the larger magnitude reaches ±factor, and the other end is set in proportion.
 */
using System;
using ContourEngine;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;

namespace App.Geometry
{
	internal sealed class DeformedContourProjector : IPointMover
	{
		private readonly double _scaleFactor;
		private readonly IntervalProjection _projection;

		/// <summary>
		/// Uses the result's FinalMin and FinalMax as the value range.
		/// </summary>
		public DeformedContourProjector(ContourResult result, double deformedShape, WallRenderOptions options, double stressValueScaler, LengthUnit contoursReferenceUnit, LengthUnit pointsUnit) : this(result.FinalMin, result.FinalMax, deformedShape, options, stressValueScaler, contoursReferenceUnit, pointsUnit)
		{
		}

		public DeformedContourProjector(double finalMin, double finalMax, double deformedShape, WallRenderOptions options, double stressValueScaler, LengthUnit contoursReferenceUnit, LengthUnit pointsUnit)
		{
			double factor = 6.75 * deformedShape * stressValueScaler;
			// The same unit factor is applied to the range here and to every value in MovePoint,
			// so projected values stay inside the range.
			_scaleFactor = LengthConverter.GetFactor(contoursReferenceUnit, pointsUnit);
			double maxValue = finalMax * _scaleFactor;
			double minValue = finalMin * _scaleFactor;
			IntervalProjection projection1 = ComputeProjection(factor, minValue, maxValue);
			// Divides by the first projection's Scale and multiplies by the user's
			// DeformedContourScale. The kept projection is then built from this adjusted factor
			// over the same range.
			double factor1 = factor * options.DeformedContourScale / projection1.Scale;
			var projection2 = ComputeProjection(factor1, minValue, maxValue);
			_projection = projection2;
		}

		public static double GetDirectionFactor(PointAxis value)
		{
			return value switch
			{
				PointAxis.Y => 0.5,
				PointAxis.X => 0.7,
				_ => 1.0
			};
		}

		public void MovePoint(devDept.Geometry.Point3D point, double value, PointAxis direction)
		{
			// Converts to point units so the value matches the range the projection was built
			// from.
			value *= _scaleFactor;
			switch (direction)
			{
				// None leaves the point unchanged; an enum value outside the four cases throws.
				case PointAxis.None:
					return;
				case PointAxis.X:
					point.X += GetContourPosition(value);
					break;
				case PointAxis.Y:
					point.Y += GetContourPosition(value);
					break;
				case PointAxis.Z:
					point.Z += GetContourPosition(value);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(direction), direction, null);
			}
		}

		/// <summary>
		/// Each vector component moves the point only along its own axis, adding to the coordinates
		/// of the passed point.
		/// </summary>
		public void MovePoint(devDept.Geometry.Point3D point, devDept.Geometry.Vector3D value)
		{
			MovePoint(point, value.X, PointAxis.X);
			MovePoint(point, value.Y, PointAxis.Y);
			MovePoint(point, value.Z, PointAxis.Z);
		}

		/// <summary>
		/// Computes the factor as 6.75 * projectionRange * restraintLength, then passes its first
		/// two arguments on as the min and max of the three-argument overload.
		/// </summary>
		public static IntervalProjection ComputeProjection(double deformedShape, double stressValueScaler, double projectionRange, double restraintLength)
		{
			double factor = 6.75 * projectionRange * restraintLength;
			return ComputeProjection(factor, deformedShape, stressValueScaler);
		}

		/// <summary>
		/// Example with factor 10, min -4 and max 2: |min| &gt; |max| and min &lt; 0, so startMin =
		/// -10, and startMax = 2/4*10 = 5. The range [-4,2] maps to [-10,5]. With min 1 and max 3,
		/// startMax = 10 and startMin stays 0. When both values are 0, both targets stay 0.
		/// </summary>
		public static IntervalProjection ComputeProjection(double factor, double minValue, double maxValue)
		{
			double startMinValue = 0;
			double startMaxValue = 0;
			double absMinValue = Math.Abs(minValue);
			double absMaxValue = Math.Abs(maxValue);
			if (absMinValue > absMaxValue)
			{
				if (minValue < 0)
				{
					startMinValue = -factor;
				}

				if (maxValue > 0)
				{
					if (minValue < 0)
					{
						startMaxValue = absMaxValue / absMinValue * factor;
					}
					else
					{
						// The larger magnitude sits on a non-negative min, so the whole range maps
						// onto [0, factor].
						startMinValue = 0;
						startMaxValue = factor;
					}
				}
			}
			else
			{
				if (maxValue > 0)
				{
					startMaxValue = factor;
				}

				if (minValue < 0)
				{
					if (maxValue > 0)
					{
						startMinValue = -(absMinValue / absMaxValue) * factor;
					}
					else
					{
						// Both ends are non-positive, so the range maps onto [-factor, 0].
						startMinValue = -factor;
						startMaxValue = 0;
					}
				}
			}

			return new IntervalProjection(minValue, maxValue, startMinValue, startMaxValue);
		}

		private double GetContourPosition(double value)
		{
			// Rounds to 7 decimals before projecting, so tiny floating-point noise in a value does
			// not change its position.
			value = Math.Round(value, 7);
			double position = _projection.Project(value);
			return position;
		}
	}
}
