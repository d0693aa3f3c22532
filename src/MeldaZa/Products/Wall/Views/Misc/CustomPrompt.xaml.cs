using System;
using System.Windows;
using System.Windows.Controls;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using PromptViews;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Views.Misc
{
    /// <summary>
    /// Modal window asking for one numeric value (message, labelled input with its unit, OK and
    /// Cancel).
    /// </summary>
    internal sealed partial class CustomPrompt : WallBaseWindow, IPromptView, IDockLayoutHost
    {
        public CustomPrompt()
        {
            InitializeComponent();
            AddHandler(System.Windows.Controls.Validation.ErrorEvent, new EventHandler<ValidationErrorEventArgs>((sender, e) => BindingValidationOccurred?.Invoke(this, e)));
        }

        public event EventHandler<ValidationErrorEventArgs> BindingValidationOccurred;

        public void ShowView()
        {
            ShowDialog();
        }

        public void CloseView()
        {
            Close();
        }
    }
}
