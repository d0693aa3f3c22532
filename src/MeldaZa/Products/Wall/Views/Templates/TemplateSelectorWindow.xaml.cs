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
    }
}
