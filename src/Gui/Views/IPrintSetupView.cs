/*
 * Print setup view contract that takes initial options, accepts an updated setup, returns image
 * print options, and raises PageSetupChanged.
 */
using System;

using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Printing;

namespace Gui.Views
{
    public interface IPrintSetupView : IView
    {
        event EventHandler PageSetupChanged;

        void InitializePrintOptions(InitialPrintOptions options);
        void UpdatePrintOptions(PrintOptionsSetup printOptionsSetup);
        ReportFramework.ImagePrintOptions GetPrintOptions();
    }
}
