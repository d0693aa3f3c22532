/*
 * Docked panel contract that raises UiSelectionChanged with WPF selection arguments and offers a
 * separate SubscribeComboBoxes call.
 */
using VisualTree;
using WallInfrastructure;
using System;
using System.Windows.Controls;

namespace StiffenerEditing
{
    internal interface IPropertiesEditor : IDockLayoutHost, IPanelView
    {
        event EventHandler<System.Windows.Controls.SelectionChangedEventArgs> UiSelectionChanged;

        void SubscribeComboBoxes();
    }
}
