/*
 * Grid line exposing only an editable text label.
 */
namespace MeldaZa.CoreAssets.GUI.Framework.Model;

public interface IGridLine
{
	string Label { get; set; }
}
