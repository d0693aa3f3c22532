/*
 * Converts a force-per-area (pressure or stress) value from one unit to another by multiplying it
 * by one factor from a static nested table. The outer key of the table is the source unit and the
 * inner key is the target unit. Convert skips the table when both units are equal; otherwise it
 * asks GetFactor. GetFactor first rewrites KiloNewtonPerSquareMeter to Kilopascal on both sides,
 * because the table has no entries for that unit, and then does the two-level lookup. The table is
 * built once per type, shared by every instance and by the static GetFactor, and is only read
 * after that.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.Units;

namespace UnitConversion;

/// <summary>
/// Serves both the generic unit converter interface and the pressure-specific one through the same
/// Convert method; it has no instance fields, so every instance behaves the same.
/// </summary>
internal sealed class ForcePerAreaUnitConverter : IUnitConverter<ForcePerAreaUnit>, IForcePerAreaConverter
{
	private const double PascalToMegaPascal = 1E-6;
	private const double MegaPascalToPascal = 1E+6;

	/* 
	 * Conversion factors are referenced from the following list:
	 * 
	 * (1) Conversion factors | https://www.traceabilityinternational.com/Conversion-tools/Conversion-factors.aspx
	 * (2) Pressure and stress conversion | https://www.metric-conversions.org/pressure-stress.htm
	 * (3) Unit conversion | https://www.chemicool.com/convert/divide-conversion-calculator/Pascal_(Pa)/Kilopascal_(kPa)/12
	 * 
	 */
	private static readonly IDictionary<ForcePerAreaUnit, IDictionary<ForcePerAreaUnit, double>> conversionFactors =
		new Dictionary<ForcePerAreaUnit, IDictionary<ForcePerAreaUnit, double>>
		{
			{ ForcePerAreaUnit.NewtonPerSquareMillimeter, new Dictionary<ForcePerAreaUnit, double>
				{
					{ ForcePerAreaUnit.Pascal, 1E+6 },
					{ ForcePerAreaUnit.Kilopascal, 1E+3 },
					{ ForcePerAreaUnit.MegaPascal, 1E+0 },
					{ ForcePerAreaUnit.GigaPascal, 1E-3 },
					{ ForcePerAreaUnit.PoundForcePerSquareInch, 145.03773773020922 },
					{ ForcePerAreaUnit.PoundForcePerSquareFoot, 20885.434233150130 },
					{ ForcePerAreaUnit.KiloPoundForcePerSquareInch, 0.1450377377302092 },
					{ ForcePerAreaUnit.KiloPoundForcePerSquareFoot, 20.88543423315013 },
					{ ForcePerAreaUnit.NewtonPerSquareMillimeter, 1 }
				}
			},
			{ ForcePerAreaUnit.Pascal, new Dictionary<ForcePerAreaUnit, double>
				{
					{ ForcePerAreaUnit.Pascal, 1E+0 },
					{ ForcePerAreaUnit.Kilopascal, 1E-3 },
					{ ForcePerAreaUnit.MegaPascal, 1E-6 },
					{ ForcePerAreaUnit.GigaPascal, 1E-9 },
					{ ForcePerAreaUnit.PoundForcePerSquareInch, 145.03773773020922E-6 },
					{ ForcePerAreaUnit.PoundForcePerSquareFoot, 20885.434233150130E-6 },
					{ ForcePerAreaUnit.KiloPoundForcePerSquareInch, 0.1450377377302092E-6 },
					{ ForcePerAreaUnit.KiloPoundForcePerSquareFoot, 20.88543423315013E-6 },
					{ ForcePerAreaUnit.NewtonPerSquareMillimeter, 1E-6 }
				}
			},
			{ ForcePerAreaUnit.Kilopascal, new Dictionary<ForcePerAreaUnit, double>
				{
					{ ForcePerAreaUnit.Pascal, 1E+3 },
					{ ForcePerAreaUnit.Kilopascal, 1E+0 },
					{ ForcePerAreaUnit.MegaPascal, 1E-3 },
					{ ForcePerAreaUnit.GigaPascal, 1E-6 },
					{ ForcePerAreaUnit.PoundForcePerSquareInch, 145.03773773020922E-3 },
					{ ForcePerAreaUnit.PoundForcePerSquareFoot, 20885.434233150130E-3 },
					{ ForcePerAreaUnit.KiloPoundForcePerSquareInch, 0.1450377377302092E-3 },
					{ ForcePerAreaUnit.KiloPoundForcePerSquareFoot, 20.88543423315013E-3 },
					{ ForcePerAreaUnit.NewtonPerSquareMillimeter, 1E-3 }
				}
			},
			{ ForcePerAreaUnit.MegaPascal, new Dictionary<ForcePerAreaUnit, double>
				{
					{ ForcePerAreaUnit.Pascal, 1E+6 },
					{ ForcePerAreaUnit.Kilopascal, 1E+3 },
					{ ForcePerAreaUnit.MegaPascal, 1E+0 },
					{ ForcePerAreaUnit.GigaPascal, 1E-3 },
					{ ForcePerAreaUnit.PoundForcePerSquareInch, 145.0377377302092 },
					{ ForcePerAreaUnit.PoundForcePerSquareFoot, 20885.434233150130 },
					{ ForcePerAreaUnit.KiloPoundForcePerSquareInch, 0.1450377377302092 },
					{ ForcePerAreaUnit.KiloPoundForcePerSquareFoot, 20.88543423315013 },
					{ ForcePerAreaUnit.NewtonPerSquareMillimeter, 1 }
				}
			},
            { ForcePerAreaUnit.GigaPascal, new Dictionary<ForcePerAreaUnit, double>
				{
					{ ForcePerAreaUnit.Pascal, 1E+9 },
					{ ForcePerAreaUnit.Kilopascal, 1E+6 },
					{ ForcePerAreaUnit.MegaPascal, 1E+3 },
					{ ForcePerAreaUnit.GigaPascal, 1E+0 },
					{ ForcePerAreaUnit.PoundForcePerSquareInch, 145037.7377302092 },
					{ ForcePerAreaUnit.PoundForcePerSquareFoot, 20885434.233150130 },
					{ ForcePerAreaUnit.KiloPoundForcePerSquareInch, 145.0377377302092 },
					{ ForcePerAreaUnit.KiloPoundForcePerSquareFoot, 20885.43423315013 },
					{ ForcePerAreaUnit.NewtonPerSquareMillimeter, 1E+3 }
				}
			},
            { ForcePerAreaUnit.PoundForcePerSquareInch, new Dictionary<ForcePerAreaUnit, double>
				{
					{ ForcePerAreaUnit.Pascal, 6894.757293168361 },
					{ ForcePerAreaUnit.Kilopascal, 6.894757293168361 },
					{ ForcePerAreaUnit.MegaPascal, 6.894757293168361E-3 },
					{ ForcePerAreaUnit.GigaPascal, 6.894757293168361E-6 },
					{ ForcePerAreaUnit.PoundForcePerSquareInch, 1 },
					{ ForcePerAreaUnit.PoundForcePerSquareFoot, 144 },
					{ ForcePerAreaUnit.KiloPoundForcePerSquareInch, 0.001 },
					{ ForcePerAreaUnit.KiloPoundForcePerSquareFoot, 0.144 },
					{ ForcePerAreaUnit.NewtonPerSquareMillimeter, 6.894757293168361E-3 }
				}
			},
			{ ForcePerAreaUnit.PoundForcePerSquareFoot, new Dictionary<ForcePerAreaUnit, double>
				{
					{ ForcePerAreaUnit.Pascal, 47.88025898033584 },
					{ ForcePerAreaUnit.Kilopascal, 4.788025898033584E-2 },
					{ ForcePerAreaUnit.MegaPascal, 4.788025898033584E-05 },
					{ ForcePerAreaUnit.GigaPascal, 4.788025898033584E-08 },
					{ ForcePerAreaUnit.PoundForcePerSquareInch, 6.944444444444444E-3 },
					{ ForcePerAreaUnit.PoundForcePerSquareFoot, 1 },
					{ ForcePerAreaUnit.KiloPoundForcePerSquareInch, 1/144E3 },
					{ ForcePerAreaUnit.KiloPoundForcePerSquareFoot, 1E-3 },
					{ ForcePerAreaUnit.NewtonPerSquareMillimeter, 4.7880258980335836E-5 }
				}
			},
			{ ForcePerAreaUnit.KiloPoundForcePerSquareInch, new Dictionary<ForcePerAreaUnit, double>
				{
					{ ForcePerAreaUnit.Pascal, 6894757.293168361 },
					{ ForcePerAreaUnit.Kilopascal, 6894.757293168361 },
					{ ForcePerAreaUnit.MegaPascal, 6.894757293168361 },
					{ ForcePerAreaUnit.GigaPascal, 6.894757293168361E-3 },
					{ ForcePerAreaUnit.PoundForcePerSquareInch, 1E+3 },
					{ ForcePerAreaUnit.PoundForcePerSquareFoot, 1E+3*12*12 },
					{ ForcePerAreaUnit.KiloPoundForcePerSquareInch, 1 },
					{ ForcePerAreaUnit.KiloPoundForcePerSquareFoot, 1E+3*12*12/1E+3 },
					{ ForcePerAreaUnit.NewtonPerSquareMillimeter, 6.894757293168361 }
				}
			},
			{ ForcePerAreaUnit.KiloPoundForcePerSquareFoot, new Dictionary<ForcePerAreaUnit, double>
				{
					{ ForcePerAreaUnit.Pascal, 47880.25898033584 },
					{ ForcePerAreaUnit.Kilopascal, 47.88025898033584 },
					{ ForcePerAreaUnit.MegaPascal, 0.04788025898033584 },
					{ ForcePerAreaUnit.GigaPascal, 4.788025898033584E-5 },
					{ ForcePerAreaUnit.PoundForcePerSquareInch, 6.944444444444444 },
					{ ForcePerAreaUnit.PoundForcePerSquareFoot, 1E+3 },
					{ ForcePerAreaUnit.KiloPoundForcePerSquareInch, 6.944444444444444E-3 },
					{ ForcePerAreaUnit.KiloPoundForcePerSquareFoot, 1 },
					{ ForcePerAreaUnit.NewtonPerSquareMillimeter, 47.88025898033584E-3 }
				}
			},
		};

	/// <summary>
	/// Returns the value in the target unit. Each factor means "one source unit equals this many
	/// target units", so 2 MPa to psi gives 2 × 145.0377377302092 ≈ 290.08.
	/// </summary>
	public double Convert(
		ForcePerAreaUnit from,
		ForcePerAreaUnit to,
		double value)
	{
		double result = value;
		// Equal units return the input untouched: there is no lookup, no rounding from multiplying
		// by 1, and no exception even for a unit with no table row.
		if (from != to)
		{
			// For different units the lookup throws KeyNotFoundException when either unit, after
			// aliasing, has no table entry. Zero, NaN and infinite values pass through the
			// multiplication by ordinary floating-point rules.
			result *= GetFactor(from, to);
		}

		return result;
	}

	/// <summary>
	/// Convert <paramref name="from"/> unit to <paramref name="to"/> unit.
	/// </summary>
	/// <param name="from">Unit to conver from.</param>
	/// <param name="to">Final unit of conversion.</param>
	public static double GetFactor(
		ForcePerAreaUnit from,
		ForcePerAreaUnit to)
	{
		// Both ends must be normalized before indexing; without this, any pair involving
		// KiloNewtonPerSquareMeter would miss the table. For example, 10 kN/m² to psi becomes
		// Kilopascal to psi with factor 145.03773773020922E-3, about 1.4504 psi, while kN/m² to
		// kPa becomes kPa to kPa with factor 1.
		from = ConvertStressUnitForAlternative(from);
		to = ConvertStressUnitForAlternative(to);

		// The first index selects the source row and the second the target column, so argument
		// order matters. For example, Pascal to Kilopascal gives 1E-3, while Kilopascal to Pascal
		// gives 1E+3.
		return conversionFactors[from][to];
	}

	/// <summary>
	/// Maps the single alias unit onto its tabled equivalent, since a kilonewton per square meter
	/// is exactly a kilopascal, and returns every other unit as is.
	/// </summary>
	private static ForcePerAreaUnit ConvertStressUnitForAlternative(ForcePerAreaUnit unit)
	{
		if (unit == ForcePerAreaUnit.KiloNewtonPerSquareMeter)
		{
			return ForcePerAreaUnit.Kilopascal;
		}

		return unit;
	}
}
