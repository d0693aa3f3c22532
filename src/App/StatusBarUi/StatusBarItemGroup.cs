/*
 * Base for status bar groups, each pairing a fixed column layout string with an observable list of
 * items. A derived class supplies the layout through the constructor and fills Values. After it
 * reorders or changes Values, it calls RefreshIndexes so that each item's Index matches its
 * position.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.Products.Wall.Core.Application.Status;
using Telerik.Windows.Data;

namespace App.StatusBarUi
{
	internal abstract class StatusBarItemGroup : NotifyPropertyChangedObjectBase
	{
		protected StatusBarItemGroup(string columnDefinitions)
		{
			this.columnDefinitions = columnDefinitions;
		}

		public string ColumnDefinitions
		{
			get
			{
				return this.columnDefinitions;
			}
		}

		public RadObservableCollection<StatusBarItem> Values
		{
			get
			{
				return this.values;
			}
		}

		/// <summary>
		/// Gives each item its list position: with three items, Index becomes 0, 1 and 2. Items
		/// whose Index is already right raise no change notification.
		/// </summary>
		protected void RefreshIndexes()
		{
			int count = this.Values.Count;
			for (int index = 0; index < count; index++)
			{
				this.Values[index].Index = index;
			}
		}

		private readonly string columnDefinitions;

		private readonly RadObservableCollection<StatusBarItem> values = new RadObservableCollection<StatusBarItem>();
	}
}
