using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;

namespace ReportOutput
{
    /// <summary>
    /// A save dialog filter that also names the report format it saves.
    /// </summary>
    internal sealed class ReportFilter : FileExtensionFilter
    {
        public ReportFilter(string label, string extension, ReportFileFormat format)
            : base(label, extension)
        {
            Format = format;
        }

        public ReportFileFormat Format { get; }
    }
}
