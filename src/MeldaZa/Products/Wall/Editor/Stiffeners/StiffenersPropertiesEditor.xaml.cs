/*
 * Gathers selection changes from every RadComboBox found among its children and re-raises them as
 * one UiSelectionChanged event. The search for combo boxes runs again each time the control or
 * either expander raises Loaded, so combo boxes that appear only after later loads are also wired
 * up.
 */
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using MeldaZa.Products.Wall;
using StiffenerEditing;
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Stiffeners
{
    /// <summary>
    /// editor for stiffener properties section.
    /// </summary>
    internal sealed partial class StiffenersPropertiesEditor : BaseView, IDockLayoutHost, IPanelView, IPropertiesEditor
    {

        #region constructor

        public StiffenersPropertiesEditor()
        {
            this.InitializeComponent();
            Loaded += StiffenersPropertiesEditor_Loaded;
            SectionExpander.Loaded += SectionExpander_Loaded;
            PropertiesExpander.Loaded += SectionExpander_Loaded;
        }

        public void SubscribeComboBoxes()
        {
            // Each scan covers only the children present at the moment of the call.
            foreach (var cb in this.ChildrenOfType<RadComboBox>())
            {
                // Removing before adding keeps repeated scans from attaching the handler twice, so
                // each change is forwarded once.
                cb.SelectionChanged -= RadComboBox_SelectionChanged;
                cb.SelectionChanged += RadComboBox_SelectionChanged;
            }
        }

        public event EventHandler<SelectionChangedEventArgs> UiSelectionChanged;
        protected void OnUiSelectionChanged(SelectionChangedEventArgs e)
        {
            // With no subscribers nothing happens, and the sender passed on is this editor, not
            // the combo box.
            UiSelectionChanged?.Invoke(this, e);
        }

        #endregion

        private void SectionExpander_Loaded(object sender, RoutedEventArgs e)
        {
            SubscribeComboBoxes();
        }

        private void StiffenersPropertiesEditor_Loaded(object sender, RoutedEventArgs e)
        {
            SubscribeComboBoxes();
        }

        private void RadComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The original event arguments are passed through unchanged.
            OnUiSelectionChanged(e);
        }
    }
}
