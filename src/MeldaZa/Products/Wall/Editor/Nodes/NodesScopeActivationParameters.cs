/*
 * Activation parameters for the nodes scope, with one shared Default instance.
 */
using App.Diagrams;

namespace MeldaZa.Products.Wall.Editor.Nodes
{
    internal sealed class NodesScopeActivationParameters : ScopeActivationParameters
    {
        public static NodesScopeActivationParameters Default { get; } = new NodesScopeActivationParameters();
    }
}
