using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Basic
{
  /// <summary>
  /// Attached flag telling whether the value shown by an input control is the one held by its
  /// bound source (true) or an edit not yet pushed to the source (false).
  /// </summary>
  public static class BoundValueInfo
  {
    public static readonly DependencyProperty IsBoundValueCommittedProperty = DependencyProperty.RegisterAttached(
      "IsBoundValueCommitted",
      typeof(bool),
      typeof(BoundValueInfo),
      new PropertyMetadata(true));

    public static bool GetIsBoundValueCommitted(DependencyObject element)
    {
      return (bool)element.GetValue(IsBoundValueCommittedProperty);
    }

    public static void SetIsBoundValueCommitted(DependencyObject element, bool value)
    {
      element.SetValue(IsBoundValueCommittedProperty, value);
    }
  }

  /// <summary>
  /// Keeps <see cref="BoundValueInfo"/> up to date on a text box (typing clears the flag, a push
  /// to the source sets it) and can put back the source's value, dropping the edit and its
  /// conversion errors.
  /// </summary>
  public sealed class BoundValueInfoBehavior : Behavior<TextBox>
  {
    protected override void OnAttached()
    {
      base.OnAttached();
      AssociatedObject.TextChanged += OnTextChanged;
      AssociatedObject.SourceUpdated += OnSourceUpdated;
    }

    protected override void OnDetaching()
    {
      AssociatedObject.TextChanged -= OnTextChanged;
      AssociatedObject.SourceUpdated -= OnSourceUpdated;
      base.OnDetaching();
    }

    /// <summary>
    /// Shows the bound source's value again; with selectText the restored text is selected.
    /// </summary>
    public void RevertToLastValue(object sender, bool selectText)
    {
      TextBox textBox = AssociatedObject;
      if (textBox == null)
      {
        return;
      }

      BindingExpression expression = textBox.GetBindingExpression(TextBox.TextProperty);
      expression?.UpdateTarget();
      if (expression != null)
      {
        System.Windows.Controls.Validation.ClearInvalid(expression);
      }

      BoundValueInfo.SetIsBoundValueCommitted(textBox, true);
      if (selectText)
      {
        textBox.SelectAll();
      }
    }

    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
      // Only the user's typing (the box has the keyboard focus) makes the value uncommitted;
      // text set from the source leaves the flag alone.
      if (AssociatedObject.IsKeyboardFocusWithin)
      {
        BoundValueInfo.SetIsBoundValueCommitted(AssociatedObject, false);
      }
    }

    private void OnSourceUpdated(object sender, DataTransferEventArgs e)
    {
      BoundValueInfo.SetIsBoundValueCommitted(AssociatedObject, true);
    }
  }
}
