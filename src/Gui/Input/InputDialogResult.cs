namespace Gui.Input
{
    /// <summary>
    /// What an input dialog view model hosts (IInputDialogViewModel).
    /// </summary>
    internal sealed class InputDialogResult
    {
    }
}
