using System;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Basic
{
  /// <summary>
  /// <see cref="ButtonData"/> with a checked state; IsCheckedChanged follows each change of IsChecked.
  /// </summary>
  public class ToggleButtonData : ButtonData, IToggleButtonData
  {
    public event EventHandler IsCheckedChanged;

    public bool IsChecked
    {
      get { return isChecked; }

      set
      {
        if (isChecked != value)
        {
          RaisePropertyChanging(nameof(IsChecked));
          this.isChecked = value;
          RaisePropertyChanged(nameof(IsChecked));
          IsCheckedChanged?.Invoke(this, EventArgs.Empty);
        }
      }
    }

    private bool isChecked;
  }
}
