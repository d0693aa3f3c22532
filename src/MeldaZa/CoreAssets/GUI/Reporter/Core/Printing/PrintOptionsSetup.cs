namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Printing
{
    /// <summary>
    /// A print setup chosen after the view was initialised; IPrintSetupView.UpdatePrintOptions
    /// applies it to the view.
    /// </summary>
    public sealed class PrintOptionsSetup
    {
    }
}
