/*
 * Starts the console application in a fixed order: fallback and console logging, then culture,
 * then a background Eyeshot activation. It then runs the license check, loads native assemblies,
 * prints the banner and parses the arguments. Only when parsing succeeds are dependencies
 * registered, the background activation awaited and the resolved IExecutionHost run with the
 * parsed CliOptions. Any exception is logged, printed and passed with the output path to
 * ErrorLogWriter. ExitApplication(0) in the finally block runs on every path out of the try.
 */
namespace CommandlineSupport
{
    using System;
    using App.Bootstrap;
    using CoreUtilities;
    using Failures;
    using Logging2;
    using WallInfrastructure;
    using MeldaZa.CoreAssets.Logger.Logging;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using MeldaZa.CoreAssets.Localizer;
    using MeldaZa.CoreAssets.GUI.Framework.Services;
    using MeldaZa.CoreAssets.GUI.Framework.IO;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
    using MeldaZa.Products.Wall;
    using MeldaZa.Products.Wall.CommandLine;

    /// <summary>
    /// Main program class.
    /// </summary>
    internal static class Bootstrapper
    {
        public static void Run(string[] args)
        {
            // setup last chance logger
            LastChanceLogger.LogsPath = AppPaths.LogsPath;
            // The fallback log location is set before anything that can throw, so early failures
            // still have somewhere to go.
            LastChanceLogger.FileName = "spWall_ZeroLevel.log";

            ConsoleLog.Active = true;
            AppBootstrapper.ConfigureLogging(false);

            // initialize current culture
            CultureHelper.SetDefaultCulture();

            // Created before the try so the catch block can read OutputPath. If an exception comes
            // before TryParseOptions assigns it, OutputPath is still null there.
            CliOptions commandlineParameters = new CliOptions();

            try
            {
                // start initializing eyeshot in background
                var activateEyeshotAsync = EyeshotInitializer.Instance.ActivateEyeshotAsync();

                // create console application per code behind pattern
                var consoleApp = new ConsoleApp();
                consoleApp.InitializeComponent();

                SoftwareActivatorProxy.CreateInstance(true);

                if (!SoftwareActivatorProxy.EnsureActivated())
                {
                    ConsoleLog.WriteError(StringExtensions.Localize(Strings.StringNoLicenseFound), true);
                    SoftwareActivatorProxy.ExitApplication(2);
                    // This return still passes through the finally block below.
                    return;
                }

                NativeLibrariesHelper.LoadNativeSqlServerTypesAssemblies(AppDomain.CurrentDomain.BaseDirectory);

                CommandlineParametersParser.ShowBanner();

                // Parse the commandline parameters
                ConsoleLog.WriteInfo(null, true);
                // On false the parser has already printed the usage and errors, so nothing more
                // happens here and the finally block exits.
                if (CommandlineParametersParser.TryParseOptions(args, out commandlineParameters))
                {
                    // register dependencies
                    var registration = new AppDependencyRegistration(true);
                    registration.RegisterAll();

                    // Blocks until the background activation ends; an exception from it comes out
                    // wrapped in an AggregateException and reaches the catch block.
                    activateEyeshotAsync.Wait();

                    var executionHost = registration.Resolve<IExecutionHost>();
                    executionHost.Execute(commandlineParameters);
                }
            }
            catch (Exception ex)
            {
                LogService.LogError2(ex);

                // The message is the localized failure header, a newline, then the full text from
                // ExceptionFormatter.
                var errorMessage = StringExtensions.Localize(Strings.StringFailedToExecuteProject) + Environment.NewLine + ExceptionFormatter.GetFullMessage(ex);

                ConsoleLog.WriteError(errorMessage, true);

                // save to file
                ErrorLogWriter.WriteErrorLog(commandlineParameters.OutputPath, errorMessage);
            }
            finally
            {
                SoftwareActivatorProxy.ExitApplication(0);
            }
        }
    }
}
