namespace ShellContracts
{
    /// <summary>
    /// The toolbar of the main window.
    /// </summary>
    internal interface IToolBarViewModel
    {
    }
}
