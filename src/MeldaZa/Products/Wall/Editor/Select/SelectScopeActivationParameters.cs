/*
 * Carries the option for activating the select scope: whether the select tool should be switched
 * on; the shared Default instance leaves it false.
 */
using App.Diagrams;

namespace MeldaZa.Products.Wall.Editor.Select
{
    internal sealed class SelectScopeActivationParameters : ScopeActivationParameters
    {
        public SelectScopeActivationParameters(bool activateSelectTool)
        {
            ActivateSelectTool = activateSelectTool;
        }

        public SelectScopeActivationParameters()
        {

        }

        public bool ActivateSelectTool { get; set; }
        /// <summary>
        /// Built with the parameterless constructor, so ActivateSelectTool starts false; the public
        /// setter means a change here is seen by every user of Default.
        /// </summary>
        public static SelectScopeActivationParameters Default { get; } = new SelectScopeActivationParameters();
    }
}
