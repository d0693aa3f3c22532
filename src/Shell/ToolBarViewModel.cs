using ShellContracts;

namespace Shell
{
    /// <summary>
    /// The toolbar of the main window; it holds nothing of its own.
    /// </summary>
    internal sealed class ToolBarViewModel : IToolBarViewModel
    {
    }
}
