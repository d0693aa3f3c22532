namespace ShellContracts
{
    /// <summary>
    /// The content of a ribbon panel.
    /// </summary>
    internal interface IRibbonPanelContentViewModel
    {
    }
}
