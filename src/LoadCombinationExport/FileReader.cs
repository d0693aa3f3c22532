/*
 * Reads a whole file as text and turns any exception into an empty string. An empty result can
 * therefore mean either an empty file or a failed read.
 */
using System;
using System.IO;

namespace LoadCombinationExport
{
    internal sealed class FileReader : MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common.FileReaderBase
    {
        public string ReadFileText(string filePath)
        {
            try
            {
                return File.ReadAllText(filePath);
            }
            catch (Exception)
            {
            }

            return string.Empty;
        }
    }
}
