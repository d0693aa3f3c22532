using System;
using System.Windows;
using System.Windows.Controls;
using WallInfrastructure;
using WallViews;

namespace TemplateViews
{
    internal sealed partial class TemplateSelectorWindow : Window, ITemplateSelectorView, VisualTree.IDockLayoutHost
    {
        public TemplateSelectorWindow()
        {
            InitializeComponent();
        }

        public event EventHandler<ValidationErrorEventArgs> BindingValidationOccurred;

        public void SetOwner(IPanelView owner)
        {
            Owner = owner as Window;
        }

        /// <summary>
        /// The window is made once and shown again for each selection, so closing it only hides
        /// it (a closed window cannot be shown again).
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
