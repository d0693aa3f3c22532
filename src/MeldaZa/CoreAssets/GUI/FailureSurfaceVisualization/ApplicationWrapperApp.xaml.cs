/*
 * Defines the WPF application object, whose constructor loads the resources and settings declared
 * in its XAML markup.
 */
namespace MeldaZa.CoreAssets.GUI.FailureSurfaceVisualization
{
    public sealed partial class ApplicationWrapperApp : global::System.Windows.Application
    {
        public ApplicationWrapperApp()
        {
            this.InitializeComponent();
        }
    }
}
