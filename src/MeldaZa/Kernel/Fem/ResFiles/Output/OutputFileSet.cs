/*
 * Collects the result files of one product, keyed by file number. Requested numbers, 1 to 100 by
 * default, are first added as null placeholders. Each file in the product's XML list whose number
 * was requested then gets an OutputFile. Numbers missing from the list stay null, and
 * GetExistingFiles filters them out along with files not on disk.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using FileLists;

namespace MeldaZa.Kernel.Fem.ResFiles.Output
{
	[Serializable]
	public sealed class OutputFileSet
	{
		private const int MinFileID = 1;

		private const int MaxFileID = 100;

		public static string BuildFileName(OutputFileKind kind, int fileNumber)
		{
			string text;
			switch (kind)
			{
			case OutputFileKind.Mats:
				text = "mats";
				break;
			case OutputFileKind.Wall:
				text = "wall";
				break;
			default:
				throw new InvalidEnumArgumentException();
			}
			// Zero-pads to four digits, so Mats and 7 give "mats0007.res", the form
			// ParseFileNumber reads back.
			return string.Format("{0}{1:0000}.res", text, fileNumber);
		}

		public Dictionary<int, OutputFile> Files { get; private set; }

		public OutputFileSet(string outputFilesDirectoryPath, OutputFileKind product, IEnumerable<int>? fileNumbersToImport = null)
		{
			this.Files = new Dictionary<int, OutputFile>(100);
			if (fileNumbersToImport == null)
			{
				fileNumbersToImport = Enumerable.Range(1, 100);
			}
			using (IEnumerator<int> enumerator = fileNumbersToImport.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					var fileNumber = enumerator.Current;
					// Add throws ArgumentException on a repeated number, so the requested numbers
					// must be distinct.
					this.Files.Add(fileNumber, null!);
				}
			}
			var xmlDocument = new XmlDocument();
			string innerXml;
			switch (product)
			{
			case OutputFileKind.Mats:
				innerXml = FileListResources.spMatsOutputFiles;
				break;
			case OutputFileKind.Wall:
				innerXml = FileListResources.spWallOutputFiles;
				break;
			default:
				throw new InvalidEnumArgumentException();
			}
			xmlDocument.LoadXml(innerXml);
			foreach (object? obj in xmlDocument.SelectNodes("/files/file"))
			{
				var xmlNode = (XmlNode)obj;
				var num = OutputFile.ParseFileNumber(xmlNode.Attributes["filename"].Value);
				// fileNumbersToImport is enumerated again for each listed file.
				if (Enumerable.Contains(fileNumbersToImport, num))
				{
					var outputFile = new OutputFile(xmlNode, outputFilesDirectoryPath);
					this.Files[num] = outputFile;
				}
			}
		}

		public OutputFile[] GetExistingFiles()
		{
			return this.Files.Values.Where((OutputFile file) => file != null && file.Exists).ToArray<OutputFile>();
		}
	}
}
