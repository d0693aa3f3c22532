using System.Windows.Input;

namespace App.Diagrams;

/// <summary>
/// The helpers of the restraint placement tools: the active flag and the selection modifier.
/// </summary>
internal abstract partial class EditorToolBase
{
    /// <summary>
    /// True between OnActivated and OnDeactivated.
    /// </summary>
    protected bool IsActive { get; private set; }

    /// <summary>
    /// True while Ctrl is held: the picked objects are toggled in or out of the previous pick
    /// instead of replacing it.
    /// </summary>
    protected static bool IsSubtractiveSelection()
    {
        return (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
    }
}
