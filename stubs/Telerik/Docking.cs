// Stand-in for Telerik UI for WPF docking (Telerik.Windows.Controls RadDocking, RadSplitContainer,
// RadPaneGroup, RadPane; Telerik.Windows.Controls.Docking; Telerik.Windows.Controls.Navigation):
// plain WPF containers that keep the pane tree, the active pane and the pane flags, and raise the
// activation events; a mouse press or keyboard focus inside a pane group activates its selected
// pane. The docking and the split containers fill the space they are given, their visible items
// side by side in even parts (a split container's in its Orientation); a group whose panes are all
// hidden, and a split container with no visible item, take no part. Nothing floats or docks on
// screen: a floating pane's container is one more part of the docking.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls.Docking;

namespace Telerik.Windows.Controls
{
	public class RadDocking : ItemsControl
	{
		public static readonly DependencyProperty FloatingSizeProperty = DependencyProperty.RegisterAttached(
			"FloatingSize", typeof(Size), typeof(RadDocking), new PropertyMetadata(Size.Empty));

		public static readonly DependencyProperty FloatingLocationProperty = DependencyProperty.RegisterAttached(
			"FloatingLocation", typeof(Point), typeof(RadDocking), new PropertyMetadata(default(Point)));

		private RadPane activePane;

		static RadDocking()
		{
			ItemsPanelProperty.OverrideMetadata(typeof(RadDocking), new FrameworkPropertyMetadata(RadSplitContainer.RowPanel));
		}

		public RadPane ActivePane
		{
			get => activePane;
			set
			{
				if (activePane == value)
					return;
				var oldPane = activePane;
				activePane = value;
				if (oldPane != null)
					oldPane.IsActive = false;
				if (value != null)
					value.IsActive = true;
				ActivePaneChanged?.Invoke(this, new ActivePangeChangedEventArgs(value));
			}
		}

		public RetainSizeMode RetainPaneSizeMode { get; set; }

		public event EventHandler<ActivePangeChangedEventArgs> ActivePaneChanged;

		public event EventHandler<RadRoutedEventArgs> PaneStateChange;

		public event EventHandler<StateChangeEventArgs> Close;

		public static void SetFloatingSize(DependencyObject element, Size value) => element.SetValue(FloatingSizeProperty, value);

		public static void SetFloatingLocation(DependencyObject element, Point value) => element.SetValue(FloatingLocationProperty, value);

		internal void OnPaneStateChanged(RadPane pane)
			=> PaneStateChange?.Invoke(this, new RadRoutedEventArgs { Source = pane });
	}

	public class RadSplitContainer : ItemsControl
	{
		public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
			nameof(Orientation), typeof(Orientation), typeof(RadSplitContainer), new PropertyMetadata(Orientation.Horizontal,
				(d, e) => ((RadSplitContainer)d).ItemsPanel = (Orientation)e.NewValue == Orientation.Horizontal ? RowPanel : ColumnPanel));

		// Even parts in one row or one column: unlike the default StackPanel, each item gets a finite share.
		internal static readonly ItemsPanelTemplate RowPanel = UniformPanel(UniformGrid.RowsProperty);

		private static readonly ItemsPanelTemplate ColumnPanel = UniformPanel(UniformGrid.ColumnsProperty);

		static RadSplitContainer()
		{
			ItemsPanelProperty.OverrideMetadata(typeof(RadSplitContainer), new FrameworkPropertyMetadata(RowPanel));
		}

		public Orientation Orientation
		{
			get => (Orientation)GetValue(OrientationProperty);
			set => SetValue(OrientationProperty, value);
		}

		public DockState InitialPosition { get; set; }

		public IEnumerable<RadPane> EnumeratePanes()
		{
			foreach (var item in Items)
			{
				if (item is RadPane pane)
					yield return pane;
				else if (item is RadPaneGroup group)
					foreach (var p in group.EnumeratePanes())
						yield return p;
				else if (item is RadSplitContainer container)
					foreach (var p in container.EnumeratePanes())
						yield return p;
			}
		}

		// The viewports' re-layout can leave an emptied container in the docking, and ResetViewports
		// hides the old panes; like Telerik's, a container with no visible item takes no part of
		// the space.
		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e) => UpdateVisibility();

		internal void UpdateVisibility()
		{
			Visibility = Items.OfType<UIElement>().Any(i => i.Visibility != Visibility.Collapsed) ? Visibility.Visible : Visibility.Collapsed;
			(Parent as RadSplitContainer)?.UpdateVisibility();
		}

		private static ItemsPanelTemplate UniformPanel(DependencyProperty oneLineProperty)
		{
			var panel = new FrameworkElementFactory(typeof(UniformGrid));
			panel.SetValue(oneLineProperty, 1);
			return new ItemsPanelTemplate(panel);
		}
	}

	public class RadPaneGroup : TabControl
	{
		public RadPane SelectedPane => SelectedItem as RadPane;

		public PaneHeader PaneHeader { get; protected set; }

		public IEnumerable<RadPane> EnumeratePanes() => Items.OfType<RadPane>();

		protected override DependencyObject GetContainerForItemOverride() => new RadPane();

		protected override bool IsItemItsOwnContainerOverride(object item) => item is RadPane;

		// The group shows its selected pane's content, so a press (a handled one too: Preview) or
		// keyboard focus inside it activates that pane, as in Telerik's docking.
		protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseDown(e);
			ActivateSelectedPane();
		}

		protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnIsKeyboardFocusWithinChanged(e);
			if ((bool)e.NewValue)
				ActivateSelectedPane();
		}

		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
		{
			base.OnItemsChanged(e);
			UpdateVisibility();
		}

		// A hidden selected pane gives way to a visible one; with none visible the group collapses.
		internal void UpdateVisibility()
		{
			var visiblePane = EnumeratePanes().FirstOrDefault(p => !p.IsHidden);
			if (visiblePane != null && SelectedPane?.IsHidden != false)
				SelectedItem = visiblePane;
			Visibility = visiblePane != null ? Visibility.Visible : Visibility.Collapsed;
			(Parent as RadSplitContainer)?.UpdateVisibility();
		}

		private void ActivateSelectedPane()
		{
			if (SelectedPane?.IsActive == false)
				SelectedPane.IsActive = true;
		}
	}

	public class RadPane : TabItem
	{
		public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
			nameof(IsActive), typeof(bool), typeof(RadPane), new PropertyMetadata(false, OnIsActiveChanged));

		public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
			nameof(Title), typeof(object), typeof(RadPane), new PropertyMetadata(null));

		public static readonly DependencyProperty IsHiddenProperty = DependencyProperty.Register(
			nameof(IsHidden), typeof(bool), typeof(RadPane), new PropertyMetadata(false, OnIsHiddenChanged));

		public bool IsActive
		{
			get => (bool)GetValue(IsActiveProperty);
			set => SetValue(IsActiveProperty, value);
		}

		public object Title
		{
			get => GetValue(TitleProperty);
			set => SetValue(TitleProperty, value);
		}

		public bool IsHidden
		{
			get => (bool)GetValue(IsHiddenProperty);
			set => SetValue(IsHiddenProperty, value);
		}

		public bool IsFloating => this.ParentOfType<ToolWindow>() != null;

		public bool CanDockInDocumentHost { get; set; } = true;

		public bool CanFloat { get; set; } = true;

		public bool CanUserPin { get; set; } = true;

		public bool CanUserClose { get; set; } = true;

		public DataTemplate ContextMenuTemplate { get; set; }

		public event EventHandler<EventArgs> Activated;

		public event EventHandler<EventArgs> Deactivated;

		public void RemoveFromParent()
		{
			if (Parent is ItemsControl itemsControl)
				itemsControl.Items.Remove(this);
			else if (ItemsControl.ItemsControlFromItemContainer(this) is ItemsControl owner)
				owner.Items.Remove(this);
		}

		private static void OnIsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var pane = (RadPane)d;
			var docking = pane.ParentOfType<RadDocking>();
			if ((bool)e.NewValue)
			{
				pane.IsSelected = true;
				if (docking != null)
					docking.ActivePane = pane;
				pane.Activated?.Invoke(pane, EventArgs.Empty);
			}
			else
			{
				if (docking != null && docking.ActivePane == pane)
					docking.ActivePane = null;
				pane.Deactivated?.Invoke(pane, EventArgs.Empty);
			}
		}

		private static void OnIsHiddenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var pane = (RadPane)d;
			pane.Visibility = (bool)e.NewValue ? Visibility.Collapsed : Visibility.Visible;
			(pane.Parent as RadPaneGroup)?.UpdateVisibility();
			pane.ParentOfType<RadDocking>()?.OnPaneStateChanged(pane);
		}
	}
}

namespace Telerik.Windows.Controls.Docking
{
	public enum DockState
	{
		DockedLeft,
		Floating,
	}

	public enum RetainSizeMode
	{
		None,
		DockingAndFloating,
	}

	public class ActivePangeChangedEventArgs : RadRoutedEventArgs
	{
		public ActivePangeChangedEventArgs(RadPane newPane)
		{
			NewPane = newPane;
		}

		public RadPane NewPane { get; }
	}

	public class StateChangeEventArgs : RadRoutedEventArgs
	{
		public StateChangeEventArgs(IEnumerable<RadPane> panes)
		{
			Panes = panes.ToList();
		}

		public IEnumerable<RadPane> Panes { get; }
	}

	public class PaneHeader : Control
	{
		public RadPane SelectedPane { get; set; }
	}

	/// <summary>A floating window of the docking; its content is a split container.</summary>
	public class ToolWindow : Window
	{
		// Read by name (reflection) in the project's DockingItemsFactoryBase.
		internal RadDocking Dock { get; set; }
	}

	public class DefaultGeneratedItemsFactory
	{
		public virtual ToolWindow CreateToolWindow() => new ToolWindow();

		public virtual RadPaneGroup CreatePaneGroup() => new RadPaneGroup();
	}
}

namespace Telerik.Windows.Controls.Navigation
{
	public static class RadWindowInteropHelper
	{
		public static readonly DependencyProperty AllowTransparencyProperty = DependencyProperty.RegisterAttached(
			"AllowTransparency", typeof(bool), typeof(RadWindowInteropHelper), new PropertyMetadata(true));

		public static readonly DependencyProperty ClipMaskCornerRadiusProperty = DependencyProperty.RegisterAttached(
			"ClipMaskCornerRadius", typeof(CornerRadius), typeof(RadWindowInteropHelper), new PropertyMetadata(default(CornerRadius)));

		public static readonly DependencyProperty OpaqueWindowBackgroundProperty = DependencyProperty.RegisterAttached(
			"OpaqueWindowBackground", typeof(Brush), typeof(RadWindowInteropHelper), new PropertyMetadata(null));

		public static void SetAllowTransparency(DependencyObject element, bool value) => element.SetValue(AllowTransparencyProperty, value);

		public static void SetClipMaskCornerRadius(DependencyObject element, CornerRadius value) => element.SetValue(ClipMaskCornerRadiusProperty, value);

		public static void SetOpaqueWindowBackground(DependencyObject element, Brush value) => element.SetValue(OpaqueWindowBackgroundProperty, value);
	}
}
