/*
 * Enumerates the two node kinds, Shape and Free.
 */
namespace MeldaZa.CoreAssets.GUI.Framework.Model.Entities
{
	public enum NodeType
	{
		Shape,
		Free
	}
}
