/*
 * Gives property-change notifying view models a settable display name.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

internal abstract class NamedViewModelBase : NotifyPropertyChangedObjectBase
{
    public string Name { get; set; }
}
