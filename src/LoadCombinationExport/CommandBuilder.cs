/*
 * Builds command text as a list of lines. Append calls add space-separated tokens to the current
 * line, WriteLine and NewLine start a new line, and GetText joins the lines with the platform
 * newline. Appending writes at m_CurrentIndex, so NewLine or WriteLine must run first to create a
 * current line.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LoadCombinationExport
{
	internal sealed class CommandBuilder : MeldaZa.CoreAssets.AppManager.Wall.ImportExport.Common.CommandBuilderBase
	{
		private const string CharBlank = " ";
		private const string CharDoubleQuotes = "\"";
		private const string CommentTextFormat = "// {0}";
		private const string Escape = "\\";
		private readonly List<string> m_Lines;
        private int m_CurrentIndex;

        public CommandBuilder()
		{
			m_Lines = new List<string>();
			m_CurrentIndex = 0;
		}

		protected string CurrentLine
		{
			get
			{
				if (!m_Lines.Any())
				{
					return string.Empty;
				}

				return m_Lines[m_CurrentIndex];
			}
		}

		/// <summary>
		/// Adds the line whole, then an empty line that becomes the current line. WriteLine("a")
		/// followed by Append(1) yields the lines "a" and "1".
		/// </summary>
		public void WriteLine(string line)
		{
			m_Lines.Add(line);
			NewLine();
		}

		/// <summary>
		/// A value that contains whitespace or quotes, or is empty, is wrapped in quotes after
		/// escaping. For example, a"b becomes "a\"b", and an empty string becomes two quotes.
		/// </summary>
		public void Append(string value)
		{
			bool enquote = value.Any(char.IsWhiteSpace)
						 || string.IsNullOrEmpty(value)
						 || value.Contains(CharDoubleQuotes);
			var escaped = EscapeValue(value);
			
			string valueWriteToString = enquote ?
				string.Format("{0}{1}{0}", CharDoubleQuotes, escaped)
				: string.Format("{0}", escaped);

			AppendToCurrentLine(valueWriteToString);			
		}

		public void Append(int value)
		{
			var valueWriteToString = value.ToString();
			AppendToCurrentLine(valueWriteToString);
		}

		public void Append(double value)
		{
			// The value always gets four decimals and a dot separator, so 2.5 is written as 2.5000
			// in any culture.
			var valueWriteToString = value.ToString("F4", CultureInfo.InvariantCulture);
			AppendToCurrentLine(valueWriteToString);
		}

		public void NewLine()
		{
			m_Lines.Add(string.Empty);
			m_CurrentIndex = System.Math.Max(0, m_Lines.Count - 1);
		}

		public void CommentLast()
		{
			if (!m_Lines.Any())
			{
				return;
			}

			int last = m_Lines.Count - 1;
			m_Lines[last] = string.Format(CommentTextFormat, m_Lines[last]);
		}

		public string GetText()
		{
			return string.Join(System.Environment.NewLine, m_Lines);
		}

		private void AppendToCurrentLine(string value)
		{
			string newCurrentLine = string.IsNullOrEmpty(CurrentLine) ? value : CurrentLine + CharBlank + value;
			m_Lines[m_CurrentIndex] = newCurrentLine;
		}

		private string EscapeValue(string value)
		{
			// Backslashes are escaped before quotes, so the backslashes added for quotes are not
			// doubled again.
			string[] replaces = new string[]{ Escape, CharDoubleQuotes};
			
			var x = value;
			
			foreach (var r in replaces)
			{
				var what = Escape + r;
				x = x.Replace(r, what);
			}

			return x;
		}
	}
}
