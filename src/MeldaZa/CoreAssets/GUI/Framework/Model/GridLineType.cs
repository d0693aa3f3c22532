/*
 * Orientations a grid line can have: horizontal, vertical or diagonal.
 */
namespace MeldaZa.CoreAssets.GUI.Framework.Model;

public enum GridLineType
{
	Horizontal,
	Vertical,
	Diagonal
}
