/*
 * Maps each length unit to a pair of default grid spacing strings, one for vertical grid lines and
 * one for horizontal ones, and returns the pair for a requested unit. The strings are text for the
 * grid generator's spacing parser and are not parsed or checked here.
 */
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Units;
using System.Collections.Generic;

namespace GridSpacing;

internal static class SpacingDefaults
{
	internal sealed class SpacingPair
	{
		private string _vertical;

		private string _horizontal;

		public string Vertical
		{
			get
			{
				return _vertical;
			}
			set
			{
				_vertical = value;
			}
		}

		public string Horizontal
		{
			get
			{
				return _horizontal;
			}
			set
			{
				_horizontal = value;
			}
		}

		public SpacingPair(string vertical, string horizontal)
		{
			Vertical = vertical;
			Horizontal = horizontal;
		}
	}

	/// <summary>
	/// Each entry holds the defaults for one unit. Foot and FootInch share identical strings. What
	/// happens for a unit with no entry depends on the GetValue extension used in
	/// GetDefaultSpacing.
	/// </summary>
	private static readonly Dictionary<LengthUnit, SpacingPair> Defaults = new Dictionary<LengthUnit, SpacingPair>
	{
		{
			LengthUnit.Foot,
			new SpacingPair("2x15", "17 4x14")
		},
		{
			LengthUnit.FootInch,
			new SpacingPair("2x15", "17 4x14")
		},
		{
			LengthUnit.Inch,
			new SpacingPair("2x180", "204 4x168")
		},
		{
			LengthUnit.Yard,
			new SpacingPair("2x5", "5.6 4x4.6")
		},
		{
			LengthUnit.Millimeter,
			new SpacingPair("2x4500", "5000 4x4000")
		},
		{
			LengthUnit.Centimeter,
			new SpacingPair("2x450", "500 4x400")
		},
		{
			LengthUnit.Meter,
			new SpacingPair("2x4.5", "5 4x4")
		}
	};

	internal static SpacingPair GetDefaultSpacing(LengthUnit unit)
	{
		return Defaults.GetValue(unit);
	}
}
