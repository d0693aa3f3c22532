#pragma warning disable 1591
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

namespace FileLists
{
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	internal sealed class FileListResources
	{
		private static ResourceManager resourceManager;

		private static CultureInfo culture;

		internal FileListResources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceManager == null)
				{
					resourceManager = new ResourceManager("#awi.#Ab", typeof(FileListResources).Assembly);
				}
				return resourceManager;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return culture;
			}
			set
			{
				culture = value;
			}
		}

		internal static string spMatsOutputFiles
		{
			get
			{
				return ResourceManager.GetString("spMatsOutputFiles", culture);
			}
		}

		internal static string spWallOutputFiles
		{
			get
			{
				return ResourceManager.GetString("spWallOutputFiles", culture);
			}
		}
	}
}
