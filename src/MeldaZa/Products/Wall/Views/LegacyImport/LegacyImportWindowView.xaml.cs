using System;
using System.Windows;
using System.Windows.Controls;
using LegacyImport;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.Wall.Core.Core.App;

namespace MeldaZa.Products.Wall.Views.LegacyImport
{
    /// <summary>
    /// The legacy import dialog.
    /// </summary>
    internal sealed partial class LegacyImportWindowView : WallBaseWindow, ProjectModel, VisualTree.IDockLayoutHost
    {
        public LegacyImportWindowView()
        {
            InitializeComponent();
        }

        public event EventHandler<ValidationErrorEventArgs> BindingValidationOccurred;

        public IViewModel ViewModel { get; private set; }

        public void SetViewModel(IViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public void SetOwner(object owner)
        {
            base.SetOwner(owner as Window);
        }

        /// <summary>
        /// The dialog is made once and shown again for each import, so closing it only hides it (a
        /// closed window cannot be shown again).
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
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
