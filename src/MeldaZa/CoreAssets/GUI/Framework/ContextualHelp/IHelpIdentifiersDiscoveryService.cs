/*
 * Gathers help identifiers, from everything or from chosen assemblies, copies them to the
 * clipboard, and checks them against a file.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using MeldaZa.CoreAssets.GUI.DesktopControls;

namespace MeldaZa.CoreAssets.GUI.Framework.ContextualHelp;

public interface IHelpIdentifiersDiscoveryService
{
	[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
	IList<HelpID> GetAllHelpIdentifiers();

	IList<HelpID> GetHelpIdentifiers(IEnumerable<Assembly> assemblies);

	string CopyIdentifiersToClipboard();

	/// <summary>
	/// Checks the given identifiers against file text passed in as a string.
	/// </summary>
	IList<HelpID> GetMissingIdentifiers(
		string fileContent,
		IEnumerable<HelpID> identifiers);

	void OpenFileAndVerifyIdentifiers();
}
