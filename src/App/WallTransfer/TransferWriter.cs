/*
 * Abstract contract for writers that receive a transfer as a sequence of calls: source and
 * file-type settings, then tables opened with a count and filled value by value, plus messages and
 * a completion check.
 */
namespace App.WallTransfer
{
    internal abstract class TransferWriter
    {
        internal abstract bool IsComplete();
        internal abstract void SetSourceName(string sourceName);

        internal abstract void SetFileType(global::AldaRen.brivaNix.Business.TransferFileType
            fileType);

        internal abstract void OpenTable(global::AldaRen.brivaNix.Business.TableCode table,
            int count);

        internal abstract void WriteObject(object value);
        internal abstract void WriteMessage(string message);
    }
}
