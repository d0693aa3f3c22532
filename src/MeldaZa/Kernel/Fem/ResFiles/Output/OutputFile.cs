/*
 * Represents one result file named in the product's XML list. The constructor reads its
 * attributes, builds the type-1 map and loads content only when the file is on disk. Exists,
 * GetContent and Save all branch on whether that content was loaded.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Runtime.CompilerServices;
using MeldaZa.Kernel.Fem.ResFiles.Output.Interfaces;

namespace MeldaZa.Kernel.Fem.ResFiles.Output
{
	[Serializable]
	public sealed class OutputFile
	{
		public string FilePath { get; private set; }


		public string FileName { get; set; }

		public string InProductID { get; set; }

		public int FileNumber => OutputFile.ParseFileNumber(this.FileName);

		public string Title { get; set; }

		private readonly IOutputContent? _content;

		public IOutputMap Map { get; }

		public bool Exists => this._content != null;

		/// <summary>
		/// Concatenates every digit in the name, so "mats0012.res" gives 12; a name with no digits
		/// makes int.Parse throw FormatException.
		/// </summary>
		public static int ParseFileNumber(string fileName)
		{
			return int.Parse(new string((from c in fileName
			where char.IsDigit(c)
			select c).ToArray<char>()));
		}

		private Exception CreateNotFoundException()
		{
			return new FileNotFoundException("\"" + Title + "\" file not found at:" + Environment.NewLine + FilePath, FilePath);
		}

		public IOutputContent GetContent()
		{
			return _content ?? throw CreateNotFoundException();
		}

		internal OutputFile(XmlNode fileNode, string directoryPath)
		{
			this.FileName = fileNode.Attributes["filename"].Value;
			this.Title = fileNode.Attributes["title"].Value;
			this.InProductID = fileNode.Attributes["id"].Value;
			var xmlNode = fileNode.SelectSingleNode("map");
			// Only map type 1 is handled; any other value throws.
			if (int.Parse(xmlNode.Attributes["type"].Value) == 1)
			{
				this.Map = new OutputMapType1();
				this.Map.MatchesNode(xmlNode);
				this.FilePath = Path.Combine(directoryPath, this.FileName);
				if (File.Exists(this.FilePath))
				{
					// When the file is missing, _content stays null, Exists is false and
					// GetContent throws FileNotFoundException.
					this._content = Map.GetContent(this.FilePath);
					return;
				}
			}
			else
			{
				throw new InvalidEnumArgumentException("Map type not implemented yet.");
			}
		}

		public long FileSize
		{
			get
			{
				if (!File.Exists(this.FilePath))
				{
					return -1L;
				}
				return new FileInfo(this.FilePath).Length;
			}
		}

		/// <summary>
		/// When compact is true, Save writes the "#n"-labelled WriteTo output; otherwise it writes
		/// the verbose ReadFrom table. Without content it writes a notice instead and returns
		/// false.
		/// </summary>
		public bool Save(string path, bool compact)
		{
			if (this._content != null)
			{
				if (compact)
				{
					this._content.WriteTo(path, this);
				}
				else
				{
					this._content.ReadFrom(path, this);
				}
				return true;
			}
			File.WriteAllText(path, "File not found at: " + FilePath);
			return false;
		}
	}
}
