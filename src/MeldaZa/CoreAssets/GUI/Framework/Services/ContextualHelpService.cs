/*
 * Opens the help documentation for a help identifier, either through a direct ShowHelp call or
 * when the WPF Help command runs on any UIElement. The Help command only works after Initialize
 * has registered a class-wide command binding. ShowHelp tries up to three launchers in a fixed
 * order: a recognised PDF viewer opening the local PDF at a named destination, then the default
 * browser with a web URL, then a shell open of the local file. If none of them starts, it shows an
 * error dialog. Each launcher is gated by a flag that Initialize may overwrite from its
 * configuration, and all three flags start as true.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using CoreUtilities;
using MeldaZa.CoreAssets.GUI.DesktopControls;
using MeldaZa.CoreAssets.GUI.Framework.ContextualHelp;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// Service for providing contextual help.
    /// </summary>
    public sealed class ContextualHelpService : IContextualHelpService
    {
        /// <summary>
        /// Supplies the local PDF path and the browser URL. It is the only constructor argument
        /// checked for null.
        /// </summary>
        private readonly IContextualHelpUrlBuilder contextualHelpUrlBuilder;
        private readonly IFileSystemService fileSystemService;
        private readonly IDialogService dialogService;
        private readonly IApplicationInfoProvider applicationInfoProvider;

        /// <summary>
        /// Set on the first Initialize, so the class command binding for every UIElement is
        /// registered at most once.
        /// </summary>
        private bool isRegistered;
        /// <summary>
        /// All three launch approaches stay enabled until a configuration passed to Initialize says
        /// otherwise.
        /// </summary>
        private bool allowLocalHelp = true;
        private bool allowHelpInWebBrowser = true;
        private bool fallbackToShellExecute = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContextualHelpService"/> class.
        /// </summary>
        /// <param name="contextualHelpUrlBuilder">The contextual help URL builder.</param>
        /// <param name="fileSystemService">The file system service.</param>
        /// <param name="dialogService">The applications dialog service.</param>
        /// <param name="applicationInfoProvider">The application's information provider.</param>
        public ContextualHelpService(
            IContextualHelpUrlBuilder contextualHelpUrlBuilder, 
            IFileSystemService fileSystemService,
            IDialogService dialogService,
            IApplicationInfoProvider applicationInfoProvider)
        {
            Guard.RequireNotNull(contextualHelpUrlBuilder, "contextualHelpUrlBuilder", Component.GUIFramework, "{0B833329-7C98-4BFD-B19D-2501DE578535}");
            this.contextualHelpUrlBuilder = contextualHelpUrlBuilder;
            this.fileSystemService = fileSystemService;
            this.dialogService = dialogService;
            this.applicationInfoProvider = applicationInfoProvider;
        }

        private void MyExecuteShowHelpCommand(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            // Senders that are not FrameworkElements are ignored without any message.
            var element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }

            ElementHelpInfo helpInfo = DocumentationHelper.GetHelpInfo(element);
            if (helpInfo == null)
            {
                return;
            }

            // An element without its own HelpID falls back to its ParentHelpID. If it has neither,
            // the command does nothing.
            HelpID helpId = helpInfo.HelpID ?? helpInfo.ParentHelpID;
            if (helpId == null)
            {
                return;
            }

            this.ShowHelp(helpId);
        }

        /// <summary>
        /// Shows the help with the specified identifier.
        /// </summary>
        /// <param name="helpId">The help identifier.</param>
        public void ShowHelp(HelpID helpId)
        {
            Guard.RequireNotNull(helpId, "helpId", Component.GUIFramework, "{6D4EF768-B2D9-4946-9146-58BCF586861B}");

            // Chain based on configured options over various approaches to launch the Help
            bool helpLaunched = this.allowLocalHelp && this.MyShowLocalHelp(helpId);

            // Because && short-circuits, a disabled approach is never attempted, and a later
            // approach runs only when every earlier one returned false. A launcher returns false
            // only from its own pre-checks. An exception from Process.Start is not caught here and
            // ends the chain.
            if (!helpLaunched)
            {
                bool isWebLaunched = this.allowHelpInWebBrowser && this.MyShowHelpInWebBrowser(helpId);
                helpLaunched = isWebLaunched;
            }

            if (!helpLaunched)
            {
                bool isShellLaunched = this.fallbackToShellExecute && this.MyFallBackToShellExecute();
                helpLaunched = isShellLaunched;
            }

            // Reached when every enabled approach declined, which includes the case where all
            // three flags are false.
            if (!helpLaunched)
            {
                this.dialogService.Show(StringExtensions.PrepareForDisplay(Strings.StringCouldNotLoadManualFile), 
                    MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, 
                    MessageBoxOptions.None);
            }
        }

        /// <summary>
        /// Initializes the contextual help service by setting creating and registering a command binding for the <see cref="ApplicationCommands.Help"/> command
        /// This method shall only be called once (addditional calls will be ignored).
        /// </summary>
        public void Initialize(ContextualHelpServiceConfiguration configuration)
        {
            // A null configuration keeps the current flags. A non-null one overwrites them on
            // every call, even after the binding is already registered.
            if (configuration != null)
            {
                this.allowLocalHelp = configuration.AllowLocalHelp;
                this.allowHelpInWebBrowser = configuration.AllowWebBrowserHelp;
                this.fallbackToShellExecute = configuration.FallbackToShellExecute;
            }

            if (!this.isRegistered)
            {
                this.isRegistered = true;
                // From here on, Help executed on any UIElement is routed to
                // MyExecuteShowHelpCommand of this instance.
                CommandManager.RegisterClassCommandBinding(typeof(UIElement), new CommandBinding(ApplicationCommands.Help, this.MyExecuteShowHelpCommand));
            }
        }

        private bool MyFallBackToShellExecute()
        {
            // Uses the same local file as MyShowLocalHelp but opens it with whatever application
            // the shell associates for the open verb. helpId is not used here, so no named
            // destination is passed.
            string filePath = this.contextualHelpUrlBuilder.GetLocalFilePath();
            if (!this.fileSystemService.FileExists(filePath))
            {
                return false;
            }

            var startInfo = new ProcessStartInfo
            {
                FileName = filePath,
                UseShellExecute = true,
                Verb = "open"
            };

            Process.Start(startInfo);
            return true;
        }

        private bool MyShowLocalHelp(HelpID helpId)
        {
            // All three checks must pass: an associated .pdf application that exists on disk, an
            // existing local help file, and a viewer that PdfViewerHelper recognises by name.
            string pdfExePath = this.fileSystemService.GetDefaultAssociatedApplicationPath(".pdf");
            if (!this.fileSystemService.FileExists(pdfExePath))
            {
                return false;
            }

            string pdfFilePath = this.contextualHelpUrlBuilder.GetLocalFilePath();
            if (!this.fileSystemService.FileExists(pdfFilePath))
            {
                return false;
            }

            string arguments;
            // The arguments depend on the viewer. For example, a path ending in SumatraPDF.exe
            // yields -named-dest "id" "file". An unrecognised viewer makes this approach decline,
            // so the chain moves on to the browser.
            if (!PdfViewerHelper.CreateArguments(pdfExePath, helpId, pdfFilePath, out arguments))
            {
                return false;
            }

            var startInfo = new ProcessStartInfo
            {
                FileName = pdfExePath,
                Arguments = arguments
            };

            Process.Start(startInfo);

            return true;
        }

        private bool MyShowHelpInWebBrowser(HelpID helpId)
        {
            // Only the existence of the browser executable is checked. The builder's URL is passed
            // unchanged as the whole argument string.
            string httpExePath = this.fileSystemService.GetDefaultWebBrowserExePath();
            if (!this.fileSystemService.FileExists(httpExePath))
            {
                return false;
            }

            var startInfo = new ProcessStartInfo
            {
                FileName = httpExePath,
                Arguments = this.contextualHelpUrlBuilder.CreateWebBrowserUrl(helpId)
            };

            Process.Start(startInfo);

            return true;
        }
    }
}
