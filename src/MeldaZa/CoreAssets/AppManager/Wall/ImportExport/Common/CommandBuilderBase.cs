namespace MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common
{
    /// <summary>
    /// Line-by-line writer of the keyword text files; the exporters write through it.
    /// </summary>
    public interface CommandBuilderBase
    {
        void WriteLine(string line);
        void Append(string value);
        void Append(int value);
        void Append(double value);
        void NewLine();
        void CommentLast();
        string GetText();
    }
}
