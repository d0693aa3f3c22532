/*
 * Definition grid row that can be flagged as the default one.
 */
namespace MeldaZa.CoreAssets.GUI.Framework.Definitions
{
	public interface IAssignableDefinitionGridRow : IDefinitionGridRow
	{
		bool IsDefault { get; set; }
	}
}
