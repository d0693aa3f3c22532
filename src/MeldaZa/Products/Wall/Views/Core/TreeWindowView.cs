using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;

namespace MeldaZa.Products.Wall.Views.Core
{
    /// <summary>
    /// Base of the windows showing a tree of panels (definitions, settings). The window is made
    /// once and reopened, so closing it only hides it.
    /// </summary>
    public class TreeWindowView : WallBaseWindow, IWindow, IDockLayoutHost
    {
        public TreeWindowView()
        {
            AddHandler(System.Windows.Controls.Validation.ErrorEvent, new EventHandler<ValidationErrorEventArgs>((sender, e) => BindingValidationOccurred?.Invoke(this, e)));
        }

        public event EventHandler<ValidationErrorEventArgs> BindingValidationOccurred;

        public IViewModel ViewModel { get; private set; }

        public void SetViewModel(IViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public void SetOwner(object owner)
        {
            SetOwner(owner as Window);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
