/*
 * Writes an object's text to a file, replacing any existing content. Returns true on success and
 * false on any exception, including one raised while the writer closes.
 */
using System;
using System.IO;

namespace LoadCombinationExport
{
    internal sealed class FileWriter : MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common.FileWriterBase
    {
        public bool TryWriteFile(string filePath, object content)
        {
            try
            {
                using (var sw = new StreamWriter(filePath))
                {
                    sw.Write(content);
                }

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }
    }
}
