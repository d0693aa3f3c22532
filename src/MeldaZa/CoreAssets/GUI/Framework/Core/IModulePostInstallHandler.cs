/*
 * Single parameterless step run after a module is installed.
 */
namespace MeldaZa.CoreAssets.GUI.Framework.Core;

public interface IModulePostInstallHandler
{
	void Run();
}
