/*
 * Resolves a service of type T, optionally by registration name.
 */
namespace MeldaZa.CoreAssets.GUI.Framework;

public interface IDependencyResolver
{
	T Resolve<T>();

	T Resolve<T>(string name);
}
