using System.Windows.Input;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Basic
{
  /// <summary>
  /// <see cref="ButtonData"/> hold information about contents of a button
  /// </summary>
  /// <seealso cref="MeldaZa.CoreAssets.GUI.DesktopControls.Data.NotifyPropertyChangedObjectBase" />
  /// <seealso cref="MeldaZa.CoreAssets.GUI.DesktopControls.Basic.IButtonData" />
  public class ButtonData : NotifyPropertyChangedObjectBase, IButtonData
  {
    #region Properties
    /// <summary>
    /// Gets the content.
    /// </summary>
    public object Content
    {
      get { return content; }

      set
      {
        // This is a reference comparison, so an equal but distinct object, such as a second boxed
        // 5, still counts as a change and notifies.
        if (content != value)
        {
          // Changing is raised while the old value is still stored, so listeners can read it
          // before the assignment.
          RaisePropertyChanging(nameof(Content));
          this.content = value;
          RaisePropertyChanged(nameof(Content));
        }
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is enabled.
    /// </summary>
    public bool IsEnabled
    {
      get { return isEnabled; }

      set
      {
        if (isEnabled != value)
        {
          RaisePropertyChanging(nameof(IsEnabled));
          this.isEnabled = value;
          RaisePropertyChanged(nameof(IsEnabled));
        }
      }
    }

    /// <summary>
    /// Gets the command.
    /// </summary>
    public ICommand Command
    {
      get { return command; }

      set
      {
        if (this.command != value)
        {
          RaisePropertyChanging(nameof(Command));
          this.command = value;
          RaisePropertyChanged(nameof(Command));
        }
      }
    }

    /// <summary>
    /// Gets the command parameter.
    /// </summary>
    public object CommandParameter
    {
      get { return commandParameter; }

      set
      {
        if (this.commandParameter != value)
        {
          RaisePropertyChanging(nameof(CommandParameter));
          this.commandParameter = value;
          RaisePropertyChanged(nameof(CommandParameter));
        }
      }
    }

    #endregion

    #region Local Storage
    private object content;

    /// <summary>
    /// This defaults to false, so a new instance reports disabled until IsEnabled is set.
    /// </summary>
    private bool isEnabled;

    private ICommand command;

    private object commandParameter;

  } 
#endregion
}
