/*
 * Starts the application's UI and sets up logging. OpenFileOnStartup checks activation, shows a
 * loader window, registers dependencies, resolves the main view model and gives it the loader,
 * sets the main window, and then loads a file if one was given. ConfigureLogging is static and
 * does not use the instance; it builds appender configurations and installs a Log4Net-backed
 * provider into LogService.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Shell;

using Alphaleonis.Win32.Filesystem;

using Telerik.Windows.Controls.Animation;

using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.Products.Wall;
using MeldaZa.Products.Wall.Resources;

using EditorSupport;
using Levels;
using Logging2;
using Shell;
using WallInfrastructure;

namespace App.Bootstrap
{
    internal sealed class AppBootstrapper
    {
        /// <summary>
        /// One registration object serves both registration and resolution, so RegisterAll must run
        /// before any Resolve call in OpenFileOnStartup.
        /// </summary>
        private readonly AppDependencyRegistration dependencyRegistration = new AppDependencyRegistration( false );

        // Show the loader, build the main window and open the given file
        public async void OpenFileOnStartup( string fileName ) {

            AnimationManager.IsGlobalAnimationEnabled = false;

            // If activation is not confirmed, startup stops here, before any window is shown or
            // any dependency is registered.
            if ( !SoftwareActivatorProxy.EnsureActivated() ) {
                return;
            }

            var loaderWindow = WallResources.CreateLoaderWindow();
            loaderWindow.Show();

            // Keeps the loader up for at least one second before the heavier setup below. Awaiting
            // returns control to the dispatcher, so the loader can render meanwhile.
            await Task.Delay( TimeSpan.FromSeconds( 1 ) );

            dependencyRegistration.RegisterAll();
            // F1 opens the manual at the topic of the element under focus.
            dependencyRegistration.Resolve<IContextualHelpService>().Initialize( null );

            var mainViewModel = dependencyRegistration.Resolve<MainWindowViewModel2>();
            // The loader is handed to the view model, and this method never closes it itself.
            mainViewModel.SetLoaderWindow( loaderWindow );

            // View is cast with as, so a View that is not a Window leaves MainWindow null.
            Application.Current.MainWindow = mainViewModel.View as Window;

            // A null, empty or whitespace-only name skips loading and leaves just the main window.
            if ( !string.IsNullOrWhiteSpace( fileName ) ) {

                var projectController = dependencyRegistration.Resolve<IProjectController>();
                var opened = projectController.LoadFile( fileName, false );

                // A false result shows an error box, and only a true result adds the file to the
                // jump list's Recent category. Any other result does nothing.
                if ( opened == false ) {
                    MessageBox.Show( Strings.StringFileCouldNotBeOpened.ToDisplayString(),
                        WallGlobalInfo.ShortName,
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand );
                }
                else if ( opened == true ) {
                    JumpList.AddToRecentCategory( fileName );
                }
            }
        }

        // Set up logging for the application
        public static void ConfigureLogging( bool enableConsoleLogging = true ) {

            try {

                // Create the logging configurator
				var loggingConfiguration = new Log4NetConfigurator();

                // Get the path to log files
				var logsPath = AppPaths.LogsPath;

                // The file appender under AppPaths.LogsPath always takes Fatal through Debug. The
                // console appender is added only on request and takes only Fatal and Error.
                var appendersConfigurations = new List<AppenderConfigurationBase>() {                

                    new FileAppenderConfiguration( Path.Combine( logsPath, "Logs_bridaTix.log" ), 
				        LoggingLevel.Fatal, 
				        LoggingLevel.Error, 
				        LoggingLevel.Warning, 
				        LoggingLevel.Notification,
                        LoggingLevel.Debug ), 
                };


                if ( enableConsoleLogging ) {

                    appendersConfigurations.Add(
                        new ConsoleAppenderConfiguration(
                            LoggingLevel.Fatal, 
                            LoggingLevel.Error ) );
                }

                // Apply the appenders configurations
                loggingConfiguration.Configure( appendersConfigurations );

                // Create a Logger for the application
                var logger = new Log4NetLogger();
                LogService.SetProvider( logger );
            }
            catch ( Exception ex ) {
                // Any failure while configuring is logged through LogService and swallowed, so
                // startup continues and is not aborted here.
                LogService.LogError( "Failed to configure logging.", ex );
            }

        }
    }
}
