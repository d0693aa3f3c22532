using System.Windows;
using App.Bootstrap;

namespace MeldaZa.Products.Wall
{
    /// <summary>
    /// The wall application: starts logging, then opens the main window and the file named on the
    /// command line, if any.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            AppBootstrapper.ConfigureLogging();
            new AppBootstrapper().OpenFileOnStartup(e.Args.Length > 0 ? e.Args[0] : null);

            // Without a licence OpenFileOnStartup opens no window; the application then ends.
            if (Windows.Count == 0)
            {
                Shutdown(2);
            }
        }
    }
}
