/*
 * Base of the load panel views. Its protected handlers match the IsEnabledChanged and
 * SelectionChanged signatures of a WPF control and re-raise them as plain events, with this view
 * as sender and EventArgs.Empty.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;

namespace MeldaZa.Products.Wall.Editor.Loads
{
    /// <summary>
    /// Base of the load panels: passes on the events of their load-case list.
    /// </summary>
    public class LoadsPanelViewBase : BaseView, IDockLayoutHost
    {
        #region Load panel events

        public event EventHandler LoadCasesIsEnabledChanged;
        public event EventHandler LoadsSelectionChanged;

        protected void OnLoadCasesIsEnabledChanged()
        {
            // With no subscribers, nothing is raised.
            LoadCasesIsEnabledChanged?.Invoke(this, EventArgs.Empty);
        }
        protected void OnLoadsSelectionChanged()
        {
            LoadsSelectionChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion Load panel events
        #region Loads Cases events
        /// <summary>
        /// The old and new values of the change are dropped. Listeners must read the current state
        /// themselves.
        /// </summary>
        protected void LoadCases_OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            OnLoadCasesIsEnabledChanged();
        }

        /// <summary>
        /// The added and removed items are not passed on.
        /// </summary>
        protected void LoadCases_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OnLoadsSelectionChanged();
        }
        #endregion Loads Cases
    }
}
