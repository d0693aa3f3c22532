using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using CoreUtilities;
using Vanara.PInvoke;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace MeldaZa.CoreAssets.GUI.Framework
{
    /// <summary>
    ///     Class holding helper methods for Windows API
    /// </summary>
    public static class FrameworkNativeMethods
    {
        [DllImport("winspool.Drv", EntryPoint = "DocumentPropertiesW", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int DocumentProperties
            (
                IntPtr hwnd,
                IntPtr hPrinter,
                [MarshalAs(UnmanagedType.LPWStr)] string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, int fMode
            );

        #region Constants

        private const int DM_PROMPT = 4;
        private const int DM_OUT_BUFFER = 2;
        private const int DM_IN_BUFFER = 8;

        #endregion

        /// <summary>
        /// Post message to the window to notify about its new size
        /// </summary>
        /// <param name="windowHandle">Window handle</param>
        /// <param name="state">Window state</param>
        public static void PostSizeChanged(IntPtr windowHandle, WindowState state)
        {
            // The WindowState values 0, 1 and 2 match the WM_SIZE codes for restored, minimized
            // and maximized. lParam is zero, so no width or height is sent.
            var parameter = new IntPtr((int)state);

            // The message is posted, so this returns without waiting for the window to handle it.
            User32.PostMessage(windowHandle, (uint)User32.WindowMessage.WM_SIZE, parameter, IntPtr.Zero);
        }

        /// <summary>
        /// Sets the parent window.
        /// </summary>
        /// <param name="childWindow">Child window.</param>
        /// <param name="parentWindow">Parent window.</param>
        public static void SetOwnerWindow(IWindow childWindow, IntPtr parentWindow)
        {
            // A zero parent or a child that is not a WPF Window leaves the ownership unchanged.
            if(parentWindow == IntPtr.Zero)
            {
                return;
            }

            var child = childWindow as Window;

            if (child != null)
            {
                // The helper is only needed to set Owner on the native window, so it is not kept.
                var helper = new WindowInteropHelper(child) { Owner = parentWindow };
            }
        }

        /// <summary>
        /// Checks the printer if printer is offline or in error state
        /// </summary>
        /// <param name="printerToCheck">Printer name</param>
        /// <returns>
        ///   <c>true</c> if printer is not in error state; otherwise, <c>false</c>.
        /// </returns>
        public static bool CheckPrinter(string printerToCheck)
        {

            System.Management.ManagementObjectSearcher objectSearcher =
                new System.Management.ManagementObjectSearcher("SELECT * FROM   Win32_Printer");

            // This is true only if a printer with this name, compared ignoring case, reports
            // WorkOffline as "false". If no printer matches, it returns false.
            bool req = false;

            foreach (System.Management.ManagementBaseObject mgt in objectSearcher.Get())
            {
                System.Management.ManagementObject queryObj = mgt as System.Management.ManagementObject;

                if(queryObj != null)
                {
                    if (string.Equals(queryObj["Name"].ToString(), printerToCheck, StringComparison.OrdinalIgnoreCase) &&
                        string.Equals(queryObj["WorkOffline"].ToString(), "false", StringComparison.CurrentCultureIgnoreCase))
                    {
                        req = true;
                    }
                }
            }

            return (req);
        }

        /// <summary>
        /// Open print settings dialog
        /// </summary>
        /// <param name="parentHandle">Handle to the parent window</param>
        /// <param name="printerSettings">Printer settings</param>
        public static System.Windows.Forms.DialogResult EditPrinterSettings(IntPtr parentHandle, PrinterSettings printerSettings)
        {
            // This stays Cancel unless the dialog returns 1 (IDOK).
            var returnValue = System.Windows.Forms.DialogResult.Cancel;

            // Get hDEVMODE for printer
            var devMode = printerSettings.GetHdevmode(printerSettings.DefaultPageSettings);

            // Get buffer size for call to DocumentProperties
            var bufferSize = DocumentProperties(parentHandle,
                IntPtr.Zero, printerSettings.PrinterName,
                IntPtr.Zero, IntPtr.Zero, 0);

            // Lock memory handle and get pointer to memory
            var modeDevPtr = Kernel32.GlobalLock(devMode);

            // Allocate Ptr to copy settings to
            var outDevModePtr = Marshal.AllocHGlobal(bufferSize);

            // display the PrinterProperties dialog
            if (DocumentProperties(parentHandle,
                IntPtr.Zero, printerSettings.PrinterName,
                outDevModePtr, modeDevPtr, DM_IN_BUFFER | DM_OUT_BUFFER | DM_PROMPT) == 1)
            {
                returnValue = System.Windows.Forms.DialogResult.OK;

                // copy returned DEVMODE to printersettings
                printerSettings.SetHdevmode(outDevModePtr);
                // Both objects are updated so that the page settings reflect the user's choice as
                // well as the printer settings. SetHdevmode copies from the pointer, so the buffer
                // can be freed below.
                printerSettings.DefaultPageSettings.SetHdevmode(outDevModePtr);
            }

            // Clean up memory

            Kernel32.GlobalUnlock(devMode);
            // GetHdevmode hands over a global handle that the caller must unlock and then free.
            Kernel32.GlobalFree(devMode);
            Marshal.FreeHGlobal(outDevModePtr);

            return (returnValue);
        }

        /// <summary>
        /// Creates ImageSource object from bitmap
        /// </summary>
        /// <param name="source">Input bitmap</param>
        public static BitmapSource LoadBitmap(System.Drawing.Bitmap source)
        {
            BitmapSource ms;

            var memoryHandle = IntPtr.Zero;

            try
            {
                // GetHbitmap creates a GDI bitmap that the caller owns. The finally block deletes
                // it even if the conversion throws.
                memoryHandle = source.GetHbitmap();
                ms = Imaging.CreateBitmapSourceFromHBitmap(
                    memoryHandle,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                if (memoryHandle != IntPtr.Zero)
                {
                    Gdi32.DeleteObject(memoryHandle);
                }
            }

            return ms;
        }

        /// <summary>
        /// Query information about file association
        /// </summary>
        /// <param name="queryItemType">Type of the query item</param>
        /// <param name="extension">File extension</param>
        internal static string QueryAssociation(ShlwApi.ASSOCSTR queryItemType, string extension)
        {
            Guard.RequireNotNull(extension, "extension", Component.DesktopControls, "{0F7A43F0-B75F-407A-AF0B-F951889BF755}");

            uint bufferSize = 0;

            // A call with a null buffer returns S_FALSE and writes the required length, including
            // the terminator, to bufferSize.
            if (ShlwApi.AssocQueryString(ShlwApi.ASSOCF.ASSOCF_NONE, queryItemType, extension, null, null, ref bufferSize) == HRESULT.S_FALSE)
            {
                var buffer = new StringBuilder((int)bufferSize);

                if (ShlwApi.AssocQueryString(ShlwApi.ASSOCF.ASSOCF_NONE, queryItemType, extension, null, buffer, ref bufferSize) == HRESULT.S_OK)
                {
                    return buffer.ToString();
                }
            }

            // This returns null when there is no association or either query fails.
            return null;
        }
    }
}
