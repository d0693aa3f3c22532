/*
 * Holds one status bar cell: its text, its horizontal alignment, its position within its group and
 * whether it is a separator. Value and Index raise a property-changed notification only when the
 * new value differs, so assigning the same value again triggers no notification.
 */
using System.Windows;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace App.StatusBarUi
{
	/// <summary>
	/// IsSeparator has a private setter, so outside this class the only way to get a separator is
	/// the Separator property.
	/// </summary>
	internal sealed class StatusBarItem : NotifyPropertyChangedObjectBase
	{
		public HorizontalAlignment HorizontalAlignment
		{
			get
			{
				return this.horizontalAlignment;
			}
			set
			{
				this.horizontalAlignment = value;
			}
		}

		public string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				if (this.value != value)
				{
					this.value = value;
					this.RaisePropertyChanged("Value");
				}
			}
		}

		public bool IsSeparator
		{
			get
			{
				return this.isSeparator;
			}
			private set
			{
				this.isSeparator = value;
			}
		}

		public int Index
		{
			get
			{
				return this.index;
			}
			set
			{
				if (this.index != value)
				{
					this.index = value;
					this.RaisePropertyChanged("Index");
				}
			}
		}

		/// <summary>
		/// Each read builds a new instance with IsSeparator set, so two reads give two distinct
		/// items.
		/// </summary>
		public static StatusBarItem Separator
		{
			get
			{
				return new StatusBarItem
				{
					IsSeparator = true
				};
			}
		}

		private string value;

		private int index;

		private HorizontalAlignment horizontalAlignment;

		private bool isSeparator;
	}
}
