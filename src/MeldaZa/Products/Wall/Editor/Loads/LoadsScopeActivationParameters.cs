/*
 * Activation parameters for the loads scope. The type adds nothing beyond one shared Default
 * instance.
 */
using App.Diagrams;

namespace MeldaZa.Products.Wall.Editor.Loads;

  internal sealed class LoadsScopeActivationParameters : ScopeActivationParameters
  {
    public static LoadsScopeActivationParameters Default { get; } = new LoadsScopeActivationParameters();
  }
