using System.Diagnostics;
using Microsoft.Win32;

namespace MeldaZa.CoreAssets.GUI.Framework.IO;

/// <summary>
/// Opens addresses in the system's default web browser.
/// </summary>
public static class WebBrowserHelper
{
	/// <summary>
	/// Opens the address with the program the system associates with it.
	/// </summary>
	public static void OpenUrl(string url)
	{
		Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
	}

	/// <summary>
	/// Returns the path of the default web browser's program, or null when the registry does not
	/// name one.
	/// </summary>
	public static string GetDefaultWebBrowserExePath()
	{
		using (var key = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command"))
		{
			var command = key?.GetValue(null) as string;
			if (string.IsNullOrWhiteSpace(command))
			{
				return null;
			}

			command = command.Trim();
			if (command.StartsWith("\""))
			{
				int end = command.IndexOf('"', 1);
				return end > 1 ? command.Substring(1, end - 1) : command.Trim('"');
			}

			int space = command.IndexOf(' ');
			return space > 0 ? command.Substring(0, space) : command;
		}
	}
}
