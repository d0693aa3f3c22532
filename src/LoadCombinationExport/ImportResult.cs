/*
 * Carries the outcome of an import: a success flag, error text, whether load case definitions
 * changed, and whether nothing was found to import. Each property reads and writes its field
 * directly, so unset flags stay false and Error stays null.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;

namespace LoadCombinationExport
{
    internal sealed class ImportResult : MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common.IOperationResult
    {
        private bool m_Success;
        private string m_Error;
        private bool m_LoadCaseDefinitionsChanged;
        private bool m_HasFoundNothingToImport;

        public bool Success
        {
            get { return m_Success; }
            set { m_Success = value; }
        }

        public string Error
        {
            get { return m_Error; }
            set { m_Error = value; }
        }

        public bool LoadCaseDefinitionsChanged
        {
            get { return m_LoadCaseDefinitionsChanged; }
            set { m_LoadCaseDefinitionsChanged = value; }
        }

        public bool HasFoundNothingToImport
        {
            get { return m_HasFoundNothingToImport; }
            set { m_HasFoundNothingToImport = value; }
        }
    }
}
