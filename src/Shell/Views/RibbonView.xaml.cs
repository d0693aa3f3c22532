/*
 * Code-behind of the main window's ribbon view, a user control whose constructor loads its
 * XAML-defined content.
 */
using System;
using System.Windows.Controls;
using ShellContracts;

namespace ShellViews
{
    internal sealed partial class RibbonView : UserControl, IRibbonView, VisualTree.IDockLayoutHost
    {
        public RibbonView()
        {
            InitializeComponent();
        }

        public event EventHandler<ValidationErrorEventArgs> BindingValidationOccurred;
    }
}
