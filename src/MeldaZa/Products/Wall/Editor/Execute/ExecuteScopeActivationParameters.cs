/*
 * Supplies a single shared instance of Execute scope activation parameters through Default.
 */
using App.Diagrams;

namespace MeldaZa.Products.Wall.Editor.Execute
{
	internal sealed class ExecuteScopeActivationParameters : ScopeActivationParameters
	{
		public static ExecuteScopeActivationParameters Default { get; } = new ExecuteScopeActivationParameters();
	}
}
