using System;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using Panels;
using Telerik.Windows.Data;
using WallInfrastructure;

namespace Wall.SettingsPanels
{
    /// <summary>
    /// Shared base for the settings panels. It passes the title, the lazily created view data and
    /// the service container on to ProjectPanelBase, and builds the label-size list the view and
    /// report panels offer.
    /// </summary>
    internal abstract class SettingsPanelBase<T> : ProjectPanelBase<T>
        where T : class, IPanelView
    {
        protected SettingsPanelBase(string title, Lazy<T> data, EditorServices.IServiceContainer editorService) 
            : base(title, data, editorService) { }

        /// <summary>
        /// Label sizes offered in the list (the default is 10).
        /// </summary>
        protected static RadObservableCollection<ComboItem<int>> CreateLabelSizes()
        {
            var labelSizes = new RadObservableCollection<ComboItem<int>>();
            foreach (int size in new[] { 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20 })
            {
                labelSizes.Add(new ComboItem<int>(size, size.ToString()));
            }
            return labelSizes;
        }
    }
}
