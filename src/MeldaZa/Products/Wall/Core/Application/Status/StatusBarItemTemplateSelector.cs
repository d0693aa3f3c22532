/*
 * Picks the separator or regular data template for status bar items.
 */
using System.Windows;
using System.Windows.Controls;
using App.StatusBarUi;

namespace MeldaZa.Products.Wall.Core.Application.Status
{
	public sealed class StatusBarItemTemplateSelector : DataTemplateSelector
	{
		public DataTemplate RegularItemTemplate { get; set; }

		public DataTemplate SeparatorItemTemplate { get; set; }

		/// <summary>
		/// Returns null for anything that is not a StatusBarItem, so the default template is used.
		/// A separator gets SeparatorItemTemplate; any other item gets RegularItemTemplate.
		/// </summary>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			StatusBarItem statusBarItem = item as StatusBarItem;
			if (statusBarItem == null)
			{
				return null;
			}
			if (!statusBarItem.IsSeparator)
			{
				return this.RegularItemTemplate;
			}
			return this.SeparatorItemTemplate;
		}
	}
}
