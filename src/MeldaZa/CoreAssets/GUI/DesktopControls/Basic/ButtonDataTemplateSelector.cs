using System.Windows;
using System.Windows.Controls;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Basic
{
  /// <summary>
  /// Specifies Instance of <see cref="ToggleButtonData"/> or <see cref="ButtonData"/> <see cref="DataTemplate"/> to be returned by <see cref="SelectTemplate(object, DependencyObject)"/>
  /// </summary>
  public sealed class ButtonDataTemplateSelector : DataTemplateSelector
  {
    #region Properties
    public DataTemplate ToggleButtonTemplate { get; set; }

    public DataTemplate SimpleButtonTemplate { get; set; }
    #endregion

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      ToggleButtonData toggleButtonData = item as ToggleButtonData;
      ButtonData buttonData = item as ButtonData;

      // The toggle type is checked first, so an item that is both types gets the toggle template.
      if (toggleButtonData != null)
      {
        return ToggleButtonTemplate;
      }

      if (buttonData != null)
      {
        return SimpleButtonTemplate;
      }

      // Any other item, including null, goes to the base, which returns null.
      return base.SelectTemplate(item, container);
    }
  }
}
