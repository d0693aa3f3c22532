using ShellContracts;

namespace Shell
{
    /// <summary>
    /// The content of a ribbon panel; it holds nothing of its own.
    /// </summary>
    internal sealed class RibbonPanelContentViewModel : IRibbonPanelContentViewModel
    {
    }
}
