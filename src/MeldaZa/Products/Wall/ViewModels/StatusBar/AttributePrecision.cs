/*
 * Immutable view-model item that pairs an integer precision with the text shown for it; both
 * values are fixed at construction and exposed read-only.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace MeldaZa.Products.Wall.ViewModels.StatusBar;

public sealed class AttributePrecision : NotifyPropertyChangedObjectBase
{
	private readonly int precision;
	private readonly string displayValue;

	public AttributePrecision(int precision)
	{
		this.precision = precision;
		// Invariant culture makes 3 display as "3" regardless of the current locale.
		this.displayValue = precision.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	public AttributePrecision(int precision, string displayValue)
	{
		this.precision = precision;
		this.displayValue = displayValue;
	}

	public int Precision { get { return this.precision; } }

	public string DisplayValue { get { return this.displayValue; } }
}
