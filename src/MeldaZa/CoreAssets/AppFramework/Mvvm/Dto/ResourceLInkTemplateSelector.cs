/*
 * Picks the data template for each list entry: a ResourceLinkItem with a non-null Image gets
 * WithImageTemplate; anything else, including null and other item types, gets ReguralTemplate.
 */
using ResourceLinks;
using System.Windows;
using System.Windows.Controls;

namespace MeldaZa.CoreAssets.AppFramework.Mvvm.Dto
{
    public sealed class ResourceLInkTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ReguralTemplate { get; set; }
        public DataTemplate WithImageTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ResourceLinkItem resourceLinkItem
                && resourceLinkItem.Image != null)
            {
                return this.WithImageTemplate;
            }

            return this.ReguralTemplate;
        }
    }
}
