/*
 * Grid row with an editable text label and a WPF color.
 */
using System.Windows.Media;

namespace MeldaZa.CoreAssets.GUI.Framework.Definitions
{
	public interface IDefinitionGridRow
	{
		string Label { get; set; }

		Color Color { get; set; }
	}
}
