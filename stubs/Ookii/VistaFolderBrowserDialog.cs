// Stand-in for Ookii.Dialogs.Wpf: VistaFolderBrowserDialog shown through the WinForms
// FolderBrowserDialog (RootFolder, SelectedPath, ShowDialog(owner) -> bool?).
using System;
using System.Windows;
using System.Windows.Interop;

namespace Ookii.Dialogs.Wpf
{
	public class VistaFolderBrowserDialog
	{
		public Environment.SpecialFolder RootFolder { get; set; } = Environment.SpecialFolder.Desktop;

		public string SelectedPath { get; set; } = string.Empty;

		public bool? ShowDialog(Window owner)
		{
			// This stub always shows the WinForms folder tree, while the library shows the
			// Vista-style folder picker where the system supports it.
			using (var dialog = new System.Windows.Forms.FolderBrowserDialog { RootFolder = RootFolder, SelectedPath = SelectedPath })
			{
				var result = owner == null
					? dialog.ShowDialog()
					: dialog.ShowDialog(new OwnerWindow(new WindowInteropHelper(owner).Handle));
				if (result != System.Windows.Forms.DialogResult.OK)
					return false;
				SelectedPath = dialog.SelectedPath;
				return true;
			}
		}

		private sealed class OwnerWindow : System.Windows.Forms.IWin32Window
		{
			public OwnerWindow(IntPtr handle)
			{
				Handle = handle;
			}

			public IntPtr Handle { get; }
		}
	}
}
