using System;
using System.Windows.Controls;
using ShellContracts;

namespace ShellViews
{
    internal sealed partial class RibbonView : UserControl, IRibbonView
    {
        public RibbonView()
        {
            InitializeComponent();
        }

        public event EventHandler<ValidationErrorEventArgs> BindingValidationOccurred;
    }
}
