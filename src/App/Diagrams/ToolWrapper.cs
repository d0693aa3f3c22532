/*
 * Wraps an editor tool with UI state that views can bind to: enabled, selected, visible, and
 * whether the UI may deactivate it. Every setter raises a change notification only when the value
 * really changes. IsVisible also drives the Visibility property, mapping false to Collapsed. The
 * tool reference is fixed at construction, and the parameterless constructor leaves it null.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using System;
using System.Diagnostics;
using System.Windows;
using EditorContracts;

namespace App.Diagrams;

/// <summary>
/// The debugger shows the tool's type name with its selected and enabled flags instead of the
/// default type name.
/// </summary>
[DebuggerDisplay("{GetDebuggerDescription()}")]
internal sealed class ToolWrapper : NotifyPropertyChangedObjectBase
{

    /// <summary>
    /// Starts as Visibility.Visible, the enum's zero value, which matches _isVisible starting true;
    /// it changes only through IsVisible.
    /// </summary>
    private Visibility _visibility;
    private bool _isEnabled = true;
    private bool _isVisible = true;
    private bool _canDeactivateFromUI = true;
    private bool _isSelected;

    private readonly IEditorTool _tool;

    /// <summary>
    /// Constructor
    /// </summary>
    public ToolWrapper(IEditorTool tool)
    {
        _tool = tool ?? throw new ArgumentNullException(nameof(tool));
    }

    public ToolWrapper() { }

    public IEditorTool Tool
    {
        get
        {
            return _tool;
        }
    }

    /// <summary>
    /// Enables/disables tool.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            return _isEnabled;
        }
        set
        {
            if (_isEnabled != value)
            {
                _isEnabled = value;
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }
    }

    /// <summary>
    /// If tool is selected.
    /// </summary>
    public bool IsSelected
    {
        get
        {
            return _isSelected;
        }
        set
        {
            if (_isSelected != value)
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
                RaisePropertyChanged(nameof(this.IsSelected));
            }
        }
    }

    /// <summary>
    /// Visibility of the tool control.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return _isVisible;
        }
        set
        {
            if (_isVisible != value)
            {
                _isVisible = value;
                // Visibility is updated before IsVisible is announced, so a listener reacting to
                // IsVisible already sees the matching Visibility.
                this.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                RaisePropertyChanged(nameof(IsVisible));
            }
        }
    }

    /// <summary>
    /// Determines whether the tool can be deactivated from UI.
    /// </summary>
    public bool CanDeactivateFromUI
    {
        get
        {
            return _canDeactivateFromUI;
        }
        set
        {
            if (_canDeactivateFromUI != value)
            {
                // Only this setter also raises a changing notification, before the field is
                // written, so listeners can still read the old value.
                this.RaisePropertyChanging(nameof(CanDeactivateFromUI));
                this._canDeactivateFromUI = value;
                RaisePropertyChanged(nameof(CanDeactivateFromUI));
            }
        }
    }

    public Visibility Visibility
    {
        get
        {
            return _visibility;
        }
        // Private, so bindings can read Visibility but only IsVisible can change it.
        private set
        {
            if (_visibility != value)
            {
                _visibility = value;
                RaisePropertyChanged(nameof(Visibility));
            }
        }
    }

    /// <summary>
    /// Shows tool type (as a debugging aid).
    /// </summary>
    string GetDebuggerDescription()
    {
        string toolName = this.Tool?.GetType().Name ?? "<none>";
        return $"{toolName} - Selected: {this.IsSelected} - Enabled: {this.IsEnabled}";
    }

}
