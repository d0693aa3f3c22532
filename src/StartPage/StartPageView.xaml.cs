/*
 * Code-behind of the start page view, a user control whose constructor only loads its XAML-defined
 * content and holds no logic of its own.
 */
using System;
using System.Windows.Controls;
using ShellContracts;

namespace ShellViews
{
    internal sealed partial class StartPageView : UserControl, IProjectsScopesMenuView, VisualTree.IDockLayoutHost
    {
        public StartPageView()
        {
            InitializeComponent();
        }

        public event EventHandler<ValidationErrorEventArgs> BindingValidationOccurred;
    }
}
