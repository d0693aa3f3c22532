/*
 * Entry point that runs the WPF app only when there is at most one argument and it is not just a
 * help request; otherwise it shows a message that the command line is not supported. The activator
 * proxy is created before the app runs, and DisposeInstance runs in finally on every path,
 * exceptions included.
 */
using System;
using System.Windows;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall;
using MeldaZa.Products.Wall.CommandLine;

namespace App.Bootstrap
{
    internal static class Program
    {
        [STAThread]
        public static void Main( string[] args ) {

            try {

                if ( args.Length <= 1 && !CommandlineParametersParser.IsHelpRequestOnly( args ) ) {

                    var app = new MeldaZa.Products.Wall.App();

                    SoftwareActivatorProxy.CreateInstance( false );

                    // Start the application
                    app.Run();
                }
                else {
                    MessageBox.Show( Strings.StringCommandlineIsNotSupportedPleaseUseTelveVoCLIExe.ToDisplayString(), 
                        WallGlobalInfo.ShortName, 
                        MessageBoxButton.OK, 
                        MessageBoxImage.Hand );
                }

            }
            finally {
                SoftwareActivatorProxy.DisposeInstance();
            }
        }
    }
}
