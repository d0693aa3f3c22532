/*
 * Converts a moment (torque) value between the eight units in its table by multiplying it by a
 * factor from a static two-level table, keyed first by the source unit and then by the target
 * unit. Convert returns the value unchanged when both units match; otherwise it takes the factor
 * from GetFactor, which indexes the table directly with no alias mapping. The table is built once
 * per type, shared by all instances and by the static GetFactor, and only read after that.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.Units;

namespace UnitConversion;

/// <summary>
/// Has no instance state; one Convert method serves both the generic converter interface and the
/// moment-specific one.
/// </summary>
internal sealed class MomentUnitConverter : IUnitConverter<MomentUnit>, IMomentConverter
{
	// Conversion factors are referenced from the following list:
	//
	// (1) Conversion factors | https://www.traceabilityinternational.com/Conversion-tools/Conversion-factors.aspx
	// (2) NEWTON-METER CUSTOM CONVERSION | https://www.unitsconverters.com/newton-meter-conversion/custom-conversion
	// (3) UNIT CONVERTER | https://www.unitconverters.net/torque-converter.html
	//
	private static readonly IDictionary<MomentUnit, IDictionary<MomentUnit, double>> conversionFactors =
		new Dictionary<MomentUnit, IDictionary<MomentUnit, double>>
		{
			{ MomentUnit.NewtonMillimeter, new Dictionary<MomentUnit, double>
				{
					{ MomentUnit.NewtonMillimeter, 1 },
					{ MomentUnit.NewtonMeter, 10E-4 },
					{ MomentUnit.KiloNewtonMeter, 10E-7 },
					{ MomentUnit.KilogramForceMeter, 1.019716212977928E-4 },
					{ MomentUnit.InchPoundForce, 8.850745791327184E-3 },
					{ MomentUnit.InchKiloPoundForce, 8.850745791327185E-6 },
					{ MomentUnit.FootPoundForce, 7.375621492772654E-4 },
					{ MomentUnit.FootKiloPoundForce, 7.375621492772654E-7 },
				}
			},
			{ MomentUnit.NewtonMeter, new Dictionary<MomentUnit, double>
				{
					{ MomentUnit.NewtonMillimeter, 10E+2 },
					{ MomentUnit.NewtonMeter, 1E+0 },
					{ MomentUnit.KiloNewtonMeter, 1E-3 },
					{ MomentUnit.KilogramForceMeter, 101.97162129779282E-3 },
					{ MomentUnit.InchPoundForce, 8.850745791327183 },
					{ MomentUnit.InchKiloPoundForce, 8.850745791327184E-3 },
					{ MomentUnit.FootPoundForce, 0.7375621492772654 },
					{ MomentUnit.FootKiloPoundForce, 7.375621492772654E-4 },
				}
			},
			{ MomentUnit.KiloNewtonMeter, new Dictionary<MomentUnit, double>
				{
					{ MomentUnit.NewtonMillimeter, 10E+5 },
					{ MomentUnit.NewtonMeter, 10E+2 },
					{ MomentUnit.KiloNewtonMeter, 1E+0 },
					{ MomentUnit.KilogramForceMeter, 101.97162129779282E+0 },
					{ MomentUnit.InchPoundForce, 8850.745791327185 },
					{ MomentUnit.InchKiloPoundForce, 8.850745791327183 },
					{ MomentUnit.FootPoundForce, 737.5621492772653 },
					{ MomentUnit.FootKiloPoundForce, 0.7375621492772654 },
				}
			},
			{ MomentUnit.KilogramForceMeter, new Dictionary<MomentUnit, double>
				{
					{ MomentUnit.NewtonMillimeter, 9.80665E+3 },
					{ MomentUnit.NewtonMeter, 9.80665E+0 },
					{ MomentUnit.KiloNewtonMeter, 9.80665E-3 },
					{ MomentUnit.KilogramForceMeter, 10E-1 },
					{ MomentUnit.InchPoundForce, 86.79616621451873 },
					{ MomentUnit.InchKiloPoundForce, 86.79616621451873E-3 },
					{ MomentUnit.FootPoundForce, 7.233013851209894 },
					{ MomentUnit.FootKiloPoundForce, 7.233013851209894E-3 },
				}
			},
			{ MomentUnit.InchPoundForce, new Dictionary<MomentUnit, double>
				{
					{ MomentUnit.NewtonMillimeter, 112.9848290276167 },
					{ MomentUnit.NewtonMeter, 112.9848290276167E-3 },
					{ MomentUnit.KiloNewtonMeter, 112.9848290276167E-6 },
					{ MomentUnit.KilogramForceMeter, 0.011521246198 },
					{ MomentUnit.InchPoundForce, 10E-1 },
					{ MomentUnit.InchKiloPoundForce, 10E-4 },
					{ MomentUnit.FootPoundForce, 10E-1 / 12 },
					{ MomentUnit.FootKiloPoundForce, 10E-4 / 12 },
				}
			},
			{ MomentUnit.InchKiloPoundForce, new Dictionary<MomentUnit, double>
				{
					{ MomentUnit.NewtonMillimeter, 112.9848290276167E+3 },
					{ MomentUnit.NewtonMeter, 112.9848290276167 },
					{ MomentUnit.KiloNewtonMeter, 112.9848290276167E-3 },
					{ MomentUnit.KilogramForceMeter, 11.521246198 },
					{ MomentUnit.InchPoundForce, 10E+2 },
					{ MomentUnit.InchKiloPoundForce, 10E-1 },
					{ MomentUnit.FootPoundForce, 10E+2 / 12 },
					{ MomentUnit.FootKiloPoundForce, 10E-1 / 12 },
				}
			},
			{ MomentUnit.FootPoundForce, new Dictionary<MomentUnit, double>
				{
					{ MomentUnit.NewtonMillimeter, 1355.8179483314 },
					{ MomentUnit.NewtonMeter, 1355.8179483314E-3 },
					{ MomentUnit.KiloNewtonMeter, 1355.8179483314E-6 },
					{ MomentUnit.KilogramForceMeter, 0.138254954376 },
					{ MomentUnit.InchPoundForce, 12 },
					{ MomentUnit.InchKiloPoundForce, 12E-3 },
					{ MomentUnit.FootPoundForce, 1E+0 },
					{ MomentUnit.FootKiloPoundForce, 1E-3 },
				}
			},
			{ MomentUnit.FootKiloPoundForce, new Dictionary<MomentUnit, double>
				{
					{ MomentUnit.NewtonMillimeter, 1355.8179483314E+3 },
					{ MomentUnit.NewtonMeter, 1355.8179483314 },
					{ MomentUnit.KiloNewtonMeter, 1355.8179483314E-3 },
					{ MomentUnit.KilogramForceMeter, 138.254954376 },
					{ MomentUnit.InchPoundForce, 12E+3 },
					{ MomentUnit.InchKiloPoundForce, 12 },
					{ MomentUnit.FootPoundForce, 1E+3 },
					{ MomentUnit.FootKiloPoundForce, 1E+0 },
				}
			},
		};

	/// <summary>
	/// Returns the value in the target unit. For example, 5 kN·m to ft·lbf is 5 × 737.5621492772653
	/// ≈ 3687.81.
	/// </summary>
	public double Convert(
		MomentUnit from,
		MomentUnit to,
		double value)
	{
		double result = value;
		// Identical units bypass the lookup, so a unit with no table row still converts to itself
		// without throwing and without floating-point change.
		if (from != to)
		{
			// Each factor means "one source unit equals this many target units"; zero, NaN and
			// infinite inputs follow ordinary floating-point multiplication.
			result *= GetFactor(from, to);
		}

		return result;
	}

	/// <summary>
	/// Public and static, so callers can fetch a raw multiplier without creating a converter.
	/// </summary>
	public static double GetFactor(
		MomentUnit from,
		MomentUnit to)
	{
		// Throws KeyNotFoundException if either unit has no entry. Several factors are written
		// with a leading 10, so 10E-4 is 0.001 and 10E+2 is 1000. For example, 2500 N·mm to N·m
		// gives 2500 × 10E-4 = 2.5.
		return conversionFactors[from][to];
	}
}
