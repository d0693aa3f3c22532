/*
 * Supplies the application's name as a read-only string.
 */
namespace MeldaZa.CoreAssets.GUI.Framework;

public interface IApplicationInfoProvider
{
	string ApplicationName { get; }
}
