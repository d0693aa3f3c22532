/*
 * WPF code-behind for a view that loads its XAML markup and exposes a bindable ContentMargin
 * thickness.
 */
using System.Windows;
using MeldaZa.CoreAssets.Wall.Core.Core.App;

namespace MeldaZa.CoreAssets.Wall.Core.Views.Templates
{
    /// <summary>
    /// Interaction logic for TemplateRuntimeView.xaml
    /// </summary>
    public sealed partial class TemplateRuntimeView : BaseView
    {
        /// <summary>
        /// Registered as a dependency property so XAML can bind or style it; default(Thickness)
        /// gives zero on every side.
        /// </summary>
        public static readonly DependencyProperty ContentMarginProperty =
          DependencyProperty.Register("ContentMargin", typeof(Thickness), typeof(TemplateRuntimeView), new PropertyMetadata(default(Thickness)));

        public TemplateRuntimeView()
        {
            InitializeComponent();
        }

        public Thickness ContentMargin
        {
            // Bindings and styles set the value through SetValue directly, so any logic added here
            // would not run for them.
            get { return (Thickness)GetValue(ContentMarginProperty); }
            set { SetValue(ContentMarginProperty, value); }
        }
    }
}
