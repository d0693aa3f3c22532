/*
 * One node of the diagrams tree: a header that groups items, or a leaf that names a diagram type
 * and a combination index. Parent links drive the path-based methods. GetPath builds the
 * root-to-self chain that display text and enablement read, and GetEffectiveUnit inherits the
 * nearest ancestor's unit. Nodes are created only through CreateHeader and CreateItem. Adding to
 * Children does not set Parent, so callers must keep the two links consistent themselves. Only
 * AreWarningsVisible, IsExpanded, IsSelected and IsEnabled raise change notifications; the other
 * setters assign silently.
 */
namespace MeldaZa.Products.Wall.Editor.Results.Diagrams
{
	using CoreAssets.AppManager.Wall.Geometry.Meshing;
	using CoreAssets.GUI.DesktopControls.Data;
	using CoreAssets.Units.UnitSets;
	using DiagramKinds;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Media;
	using Telerik.Windows.Data;

	internal sealed class DiagramTreeItem : NotifyPropertyChangedObjectBase
	{
		/// <summary>
		/// A single static brush shared by every leaf item, while headers use black.
		/// </summary>
		private static readonly Brush FontBrush = new SolidColorBrush(Color.FromArgb(0xFF, 0x00, 0x70, 0xD5));

		private bool _isEnabled = true;
		private bool _isExpanded;
		private bool _areWarningsVisible;
		private bool _isSelected;
		private readonly RadObservableCollection<DiagramTreeItem> _children = new RadObservableCollection<DiagramTreeItem>();
		private readonly RadObservableCollection<MessageDataItem> _warnings = new RadObservableCollection<MessageDataItem>();
		private Enum _unit;
		/// <summary>
		/// Walked upward by GetPath, GetEffectiveUnit and ExpandParents; null marks a root.
		/// </summary>
		private DiagramTreeItem _parent;
		private int _combinationIndex;
		private DiagramType _type;
		private string _title;
		private bool _isHeader;
		private Brush _fontBrush;
		private bool _render3D;
		private DiagramCategory _category;

		private DiagramTreeItem()
		{
		}

		public RadObservableCollection<DiagramTreeItem> Children => _children;

		public RadObservableCollection<MessageDataItem> Warnings => _warnings;

		public bool AreWarningsVisible
		{
			get { return _areWarningsVisible; }
			set
			{
				if (_areWarningsVisible != value)
				{
					RaisePropertyChanging("AreWarningsVisible");
					_areWarningsVisible = value;
					RaisePropertyChanged("AreWarningsVisible");
				}
			}
		}

		internal Enum Unit
		{
			set { _unit = value; }
			get { return _unit; }
		}

		public DiagramTreeItem Parent
		{
			get { return _parent; }
			set { _parent = value; }
		}

		public int CombinationIndex
		{
			get { return _combinationIndex; }
			set { _combinationIndex = value; }
		}

		public DiagramType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public string Title
		{
			get { return _title; }
			private set { _title = value; }
		}

		public bool IsHeader
		{
			get { return _isHeader; }
			private set { _isHeader = value; }
		}

		public bool IsEnabled
		{
			get { return _isEnabled; }
			set { this.SetProperty(ref _isEnabled, value, "IsEnabled"); }
		}

		public bool Render3D
		{
			get { return _render3D; }
			set { _render3D = value; }
		}

		public bool IsExpanded
		{
			get { return _isExpanded; }
			set
			{
				if (_isExpanded != value)
				{
					RaisePropertyChanging("IsExpanded");
					_isExpanded = value;
					RaisePropertyChanged("IsExpanded");
				}
			}
		}

		public Brush ForegroundColor
		{
			get { return _fontBrush; }
			private set { _fontBrush = value; }
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				if (_isSelected != value)
				{
					RaisePropertyChanging("IsSelected");
					_isSelected = value;
					RaisePropertyChanged("IsSelected");
				}
			}
		}

		public DiagramCategory Category
		{
			get { return _category; }
			set { _category = value; }
		}

		#region Public Methods

		/// <summary>
		/// GetPath includes this item, so the result is true only when this node and every ancestor
		/// are enabled; one disabled ancestor anywhere above it makes it false.
		/// </summary>
		public bool IsPathEnabled()
		{
			var hierarchy = this.GetPath();
			return
				this.IsEnabled &&
				(hierarchy.All(x => x.IsEnabled) || !hierarchy.Any());
		}

		/// <summary>
		/// Expands every ancestor but not the item itself, so the item becomes visible in the tree.
		/// </summary>
		public void ExpandParents()
		{
			var ancestor = Parent;
			while (ancestor != null)
			{
				ancestor.IsExpanded = true;
				ancestor = ancestor.Parent;
			}
		}

		/// <summary>
		/// Titles along the path are joined root-first, so a header "A" with a child "B" gives "A -
		/// B". A non-header whose effective unit is set also gets that unit's symbol appended in
		/// parentheses. Headers never show a unit.
		/// </summary>
		public string GetDisplayText()
		{
			var unitConverterTitle = string.Join(" - ", GetPath().Select(x => x.Title));

			var unit = GetEffectiveUnit();
			if (!IsHeader && unit != null)
				return unitConverterTitle + " (" + UnitSymbolProvider.GetUnitSymbol(unit).Symbol + ")";

			return unitConverterTitle ?? "";
		}

		/// <summary>
		/// Ancestors are collected bottom-up, reversed to root-first, and then this item is
		/// appended, so the last element is always this node.
		/// </summary>
		public IList<DiagramTreeItem> GetPath()
		{
			var listOfItems = new List<DiagramTreeItem>();

			var current = Parent;
			while (current != null)
			{
				listOfItems.Add(current);
				current = current.Parent;
			}

			listOfItems.Reverse();
			listOfItems.Add(this);
			return listOfItems;
		}

		/// <summary>
		/// Returns this node's unit or, failing that, the nearest ancestor's unit; it returns null
		/// when no node on the path has one.
		/// </summary>
		public Enum GetEffectiveUnit()
		{
			var unit = Unit;
			var current = Parent;
			while ((unit == null) && (current != null))
			{
				unit = current.Unit;
				current = current.Parent;
			}
			return unit;
		}

		public void ClearWarnings()
		{
			// Clear is skipped on an empty collection, so no reset notification is raised in that
			// case.
			if (this.Warnings.Any())
				this.Warnings.Clear();

			AreWarningsVisible = false;
		}

		/// <summary>
		/// Reference equality is checked first, so a header matches only itself. Distinct
		/// non-header instances match when their combination index, type and title are all equal,
		/// which lets a rebuilt tree recognise a previously selected item.
		/// </summary>
		public bool IsSameItem(DiagramTreeItem item)
		{
			if (item == null) return false;
			if (this == item) return true;

			if (this.IsHeader) return false;

			return CombinationIndex == item.CombinationIndex && Type == item.Type && string.Equals(Title, item.Title);
		}

		#endregion
		public static DiagramTreeItem CreateHeader(string title, bool isExpanded = false)
		{
			return new DiagramTreeItem
			{
				Title = title,
				IsHeader = true,
				IsExpanded = isExpanded,
				ForegroundColor = Brushes.Black,
				Category = DiagramCategory.None
			};
		}

		/// <summary>
		/// The category is derived from the type, so, for example, a type inside the stiffener
		/// range gets StiffenerInternalForce.
		/// </summary>
		public static DiagramTreeItem CreateItem(string title, DiagramType type, int combinationIndex, bool render3D)
		{
			return new DiagramTreeItem
			{
				Title = title,
				IsExpanded = false,
				IsHeader = false,
				Type = type,
				CombinationIndex = combinationIndex,
				ForegroundColor = FontBrush,
				Render3D = render3D,
				Category = DiagramCategoryMapper.CategoryOf(type),
			};
		}
	}
}
