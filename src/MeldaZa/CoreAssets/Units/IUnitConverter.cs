namespace MeldaZa.CoreAssets.Units
{
    /// <summary>
    /// Converts values of one unit kind (a unit enum) from one unit to another.
    /// </summary>
    public interface IUnitConverter<TUnit>
    {
        double Convert(TUnit fromUnit, TUnit targetUnit, double value);
    }
}
