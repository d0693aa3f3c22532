using System;
using Alphaleonis.Win32.Filesystem;

namespace WallInfrastructure
{
	internal static class AppPaths
	{
		#region Public Properties

		/// <summary>
		/// Resolves to a "MeldaZa\spWall\" folder under the roaming AppData of the current user.
		/// It is computed on every access and is not created here.
		/// </summary>
		public static string LogsPath => Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData),
		                                               @"MeldaZa\spWall\");

		#endregion

		#region Public constants

		public const string XmlNameSpace = "https://meldaza.org/schemas/xml/settings/wall/201807";

		#endregion
	}
}
