/*
 * Restraints-scope activation parameters with one shared Default instance and no added members.
 */
using App.Diagrams;

namespace MeldaZa.Products.Wall.Editor.Restraints;

internal sealed class RestraintsScopeActivationParameters : ScopeActivationParameters
{
	public static RestraintsScopeActivationParameters Default { get; } = new RestraintsScopeActivationParameters();
}
