using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Basic
{
  /// <summary>
  /// A behavior that can be attached to a <see cref="Button"/> to control when it is clickable
  /// </summary>
  public sealed class ButtonClickBehavior : Behavior<ButtonBase>
  {
    #region Properties
    /// <summary>
    /// Gets or sets the flag that controls whether the <see cref="ButtonBase"/> can be clicked.
    /// </summary>
    /// <value><c>true</c> to enable click, otherwise <c>false</c>.</value>
    public bool CanClick
    {
      get
      {
        return (bool)GetValue(CanClickProperty);
      }

      set
      {
        SetValue(CanClickProperty, value);
      }
    }
    #endregion

    /// <summary> The can click property. </summary>
    public static readonly DependencyProperty CanClickProperty = DependencyProperty.Register(
      nameof(CanClick),
          typeof(bool),
            typeof(ButtonClickBehavior),
            new PropertyMetadata(true));

    /// <summary>
    /// Unsubscribing first keeps a repeated attach from adding the handler twice.
    /// </summary>
    protected override void OnAttached()
    {
      if (this.AssociatedObject != null)
      {
        this.AssociatedObject.PreviewMouseDown -= AssociatedObject_PreviewMouseDown;
        this.AssociatedObject.PreviewMouseDown += AssociatedObject_PreviewMouseDown;
      }

      base.OnAttached();
    }

    protected override void OnDetaching()
    {
      if (this.AssociatedObject != null)
      {
        this.AssociatedObject.PreviewMouseDown -= AssociatedObject_PreviewMouseDown;
      }

      base.OnDetaching();
    }

    private void AssociatedObject_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      // Marking the preview event handled stops the button from seeing the mouse press while
      // CanClick is false. Only mouse presses pass through here, and CanClick defaults to true, so
      // clicks work until it is cleared.
      e.Handled = !CanClick;
    }
  }
}
