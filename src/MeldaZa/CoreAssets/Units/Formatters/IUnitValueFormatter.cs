/*
 * Declares how unit values are turned to and from display text, with rounding, precision, grid
 * alignment and a tolerance comparison.
 */
namespace MeldaZa.CoreAssets.Units.Formatters
{
    public interface IUnitValueFormatter
    {
        int Precision { get; set; }

        UnitValueAlignment GridAlignment { get; set; }

        double SmallValue { get; }

        string CreateDisplayValue(string boundValue);

        string CreateDisplayValue(double value);

        string CreateBoundValue(string displayValue);

        double Round(double value);

        bool IsWithinTolerance(double value, double otherValue);
    }
}
