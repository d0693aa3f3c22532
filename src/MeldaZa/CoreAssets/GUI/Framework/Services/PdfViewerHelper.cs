using System.Diagnostics.CodeAnalysis;
using Alphaleonis.Win32.Filesystem;
using CoreUtilities;
using MeldaZa.CoreAssets.GUI.DesktopControls;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// Helper methods for presenting contextual help that is available in the PDF format.
    /// </summary>
    public static class PdfViewerHelper
    {
        /// <summary>
        /// Creates the command line arguments for the specified PDF viewer and the specified help identifier.
        /// </summary>
        /// <param name="viewerPath">The (complete) file path of the PDF viewer.</param>
        /// <param name="helpId">The help identifier that should be shown in the PDF viewer.</param>
        /// <param name="pdfFilePath">The file path to the PDF file.</param>
        /// <param name="arguments">The created arguments.</param>
        /// <returns><c>true</c>, iff the PDF viewer is known and arguments could be created, otherwise <c>false</c>.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "3#")]
        public static bool CreateArguments(string viewerPath, HelpID helpId, string pdfFilePath, out string arguments)
        {
            // All three inputs are required; the viewer is matched only by name, not by checking
            // that the file exists.
            Guard.RequireNotNull(helpId, "helpId", Component.GUIFramework, "{5B148B4A-DB6D-4F33-9BD3-9C82F3665E1A}");
            Guard.RequireNotEmpty(viewerPath, "viewerPath", Component.GUIFramework, "{E6694CA5-1A8E-4F90-86DA-74F4E2FBA010}");
            Guard.RequireNotEmpty(pdfFilePath, "pdfFilePath", Component.GUIFramework, "{A934432F-598B-4B67-ABAC-352910801ED2}");

            arguments = null;

            string fileName = Path.GetFileName(viewerPath);

            // PDF-XChange, Sumatra and Foxit are recognized by file name; the first match wins, so
            // the test order matters when a name contains more than one of these.
            if (fileName.IndexOf("PDFXCview", System.StringComparison.OrdinalIgnoreCase) != -1)
            {
                // Quotes around the identifier and the path keep spaces from splitting the
                // arguments; the identifier itself is not escaped.
                arguments = string.Format("/A \"pagemode=bookmarks&nameddest={0}\" \"{1}\"", MyPrepareHelpIdentifier(helpId), pdfFilePath);
                return true;
            }

            if (fileName.IndexOf("SumatraPDF", System.StringComparison.OrdinalIgnoreCase) != -1)
            {
                arguments = string.Format("-named-dest \"{0}\" \"{1}\"", MyPrepareHelpIdentifier(helpId), pdfFilePath);
                return true;
            }

            if (fileName.IndexOf("Foxit", System.StringComparison.OrdinalIgnoreCase) != -1)
            {
                arguments = string.Format("/A \"nameddest={0}\" \"{1}\"", MyPrepareHelpIdentifier(helpId), pdfFilePath);
                return true;
            }

            // Checking file path rather for granularity
            if (viewerPath.IndexOf("Adobe", System.StringComparison.OrdinalIgnoreCase) != -1)
            {
                arguments = string.Format("/A \"pagemode=bookmarks&nameddest={0}\" \"{1}\"", MyPrepareHelpIdentifier(helpId), pdfFilePath);
                return true;
            }

            // Unknown type of PDF viewer
            return false;
        }

        private static string MyPrepareHelpIdentifier(HelpID helpId)
        {
            return helpId.Identifier;
        }
    }
}
