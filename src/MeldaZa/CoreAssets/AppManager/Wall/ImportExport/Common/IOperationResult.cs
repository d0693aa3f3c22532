namespace MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common
{
    /// <summary>
    /// The outcome of a text import or export, as the transfer dialogs read it.
    /// </summary>
    public interface IOperationResult
    {
        bool Success { get; }
        string Error { get; }
        bool LoadCaseDefinitionsChanged { get; }
        bool HasFoundNothingToImport { get; }
    }
}
