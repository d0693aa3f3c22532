using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Logging
{
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	internal sealed class LoggerResources
	{
		private static ResourceManager resourceManager;

		private static CultureInfo culture;

		internal LoggerResources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceManager == null)
				{
					resourceManager = new ResourceManager("MeldaZa.Kernel.CoreAssets.Operation.Logger.Properties.Resources", typeof(LoggerResources).Assembly);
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

		internal static string logEntryFormatPart1
		{
			get
			{
				return ResourceManager.GetString("logEntryFormatPart1", culture);
			}
		}

		internal static string logEntryFormatPart2
		{
			get
			{
				return ResourceManager.GetString("logEntryFormatPart2", culture);
			}
		}
	}
}
