/*
 * Model statistic with a name, a numeric value and display text.
 */
namespace MeldaZa.CoreAssets.GUI.Framework.Model;

public interface IModelStatisticsValue
{
	string Name { get; }

	double RealValue { get; }

	string DisplayValue { get; }
}
