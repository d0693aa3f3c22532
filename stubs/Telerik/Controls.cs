// Stand-in for Telerik UI for WPF (Telerik.Windows, Telerik.Windows.Controls): the Rad* controls the
// views and code use, each a thin subclass of the nearest WPF control that keeps its state, plus the
// routed-event args, tooltip and animation services. The XAML namespace
// http://schemas.telerik.com/2008/xaml/presentation maps to Telerik.Windows.Controls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsPrefix("http://schemas.telerik.com/2008/xaml/presentation", "telerik")]

namespace Telerik.Windows
{
	public class RadRoutedEventArgs : RoutedEventArgs
	{
		public RadRoutedEventArgs()
		{
		}

		public RadRoutedEventArgs(RoutedEvent routedEvent, object source)
			: base(routedEvent, source)
		{
		}
	}

	public delegate void RadRoutedEventHandler(object sender, RadRoutedEventArgs e);
}

namespace Telerik.Windows.Controls
{
	using Telerik.Windows;

	public class RadButton : Button
	{
	}

	public class RadToggleButton : ToggleButton
	{
	}

	public class RadRadioButton : RadioButton
	{
	}

	public class RadExpander : Expander
	{
	}

	public class RadComboBox : ComboBox
	{
	}

	public class RadWatermarkTextBox : TextBox
	{
	}

	public class RadTabControl : TabControl
	{
	}

	public class RadListBox : ListBox
	{
	}

	public class GroupBox : System.Windows.Controls.GroupBox
	{
	}

	/// <summary>A text box bound two-way to Value (kept within Minimum and Maximum); the text is taken on Enter or when the box loses focus.</summary>
	public class RadNumericUpDown : RangeBase
	{
		static RadNumericUpDown()
		{
			var box = new FrameworkElementFactory(typeof(TextBox));
			box.SetBinding(TextBox.TextProperty, new Binding(nameof(Value)) { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
			TemplateProperty.OverrideMetadata(typeof(RadNumericUpDown), new FrameworkPropertyMetadata(new ControlTemplate(typeof(RadNumericUpDown)) { VisualTree = box }));
			FocusableProperty.OverrideMetadata(typeof(RadNumericUpDown), new FrameworkPropertyMetadata(false));
		}

		// Enter takes the text too, before a default button that Enter presses reads the value.
		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
				(e.OriginalSource as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
			base.OnPreviewKeyDown(e);
		}
	}

	public class RadSpreadsheet : Control
	{
	}

	/// <summary>A prompt dialog; the entered text is kept in <see cref="PromptResult"/>.</summary>
	public class RadPrompt : Window
	{
		public string PromptResult { get; set; }
	}

	public class RadDropDownButton : ToggleButton
	{
		public static readonly RoutedEvent DropDownOpenedEvent = EventManager.RegisterRoutedEvent(
			nameof(DropDownOpened), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RadDropDownButton));

		public event RoutedEventHandler DropDownOpened
		{
			add => AddHandler(DropDownOpenedEvent, value);
			remove => RemoveHandler(DropDownOpenedEvent, value);
		}

		/// <summary>The content of the drop-down, shown in a popup below the button while it is checked.</summary>
		public static readonly DependencyProperty DropDownContentProperty = DependencyProperty.Register(
			nameof(DropDownContent), typeof(object), typeof(RadDropDownButton), new PropertyMetadata(null, OnDropDownContentChanged));

		// Open while checked; a click outside closes it and unchecks the button. The popup has no
		// logical parent (its events stop at it, so such a click does not also press the button);
		// it takes the button's DataContext by binding, and the content inherits it.
		private readonly Popup popup = new Popup { StaysOpen = false };

		public RadDropDownButton()
		{
			popup.PlacementTarget = this;
			popup.SetBinding(Popup.IsOpenProperty, new Binding(nameof(IsChecked)) { Source = this, Mode = BindingMode.TwoWay });
			popup.SetBinding(DataContextProperty, new Binding(nameof(DataContext)) { Source = this });
		}

		public object DropDownContent
		{
			get => GetValue(DropDownContentProperty);
			set => SetValue(DropDownContentProperty, value);
		}

		protected override void OnChecked(RoutedEventArgs e)
		{
			base.OnChecked(e);
			RaiseEvent(new RoutedEventArgs(DropDownOpenedEvent, this));
		}

		private static void OnDropDownContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((RadDropDownButton)d).popup.Child = (UIElement)e.NewValue;
		}
	}

	public class RadMenu : Menu
	{
	}

	public class RadMenuItem : MenuItem
	{
		public static readonly DependencyProperty IsSeparatorProperty = DependencyProperty.Register(
			nameof(IsSeparator), typeof(bool), typeof(RadMenuItem), new PropertyMetadata(false));

		public bool IsSeparator
		{
			get => (bool)GetValue(IsSeparatorProperty);
			set => SetValue(IsSeparatorProperty, value);
		}
	}

	public class RadContextMenu : ContextMenu
	{
		public static readonly DependencyProperty IconColumnWidthProperty = DependencyProperty.Register(
			nameof(IconColumnWidth), typeof(double), typeof(RadContextMenu), new PropertyMetadata(0.0));

		public double IconColumnWidth
		{
			get => (double)GetValue(IconColumnWidthProperty);
			set => SetValue(IconColumnWidthProperty, value);
		}

		protected override DependencyObject GetContainerForItemOverride() => new RadMenuItem();

		protected override bool IsItemItsOwnContainerOverride(object item) => item is MenuItem || item is Separator;
	}

	public class RadTreeView : TreeView
	{
		public static readonly RoutedEvent PreviewExpandedEvent = EventManager.RegisterRoutedEvent(
			nameof(PreviewExpanded), RoutingStrategy.Tunnel, typeof(RadRoutedEventHandler), typeof(RadTreeView));

		public event RadRoutedEventHandler PreviewExpanded
		{
			add => AddHandler(PreviewExpandedEvent, value);
			remove => RemoveHandler(PreviewExpandedEvent, value);
		}

		public void ExpandAll() => SetExpanded(this, true);

		public void CollapseAll() => SetExpanded(this, false);

		// Called by name (reflection) by the Results panels with the window's arrow keys; with no
		// item selected, Up and Down focus the first item, which selects it.
		private void HandleKeyDown(KeyEventArgs e) => OnKeyDown(e);

		protected override DependencyObject GetContainerForItemOverride() => new RadTreeViewItem();

		protected override bool IsItemItsOwnContainerOverride(object item) => item is TreeViewItem;

		private static void SetExpanded(ItemsControl parent, bool expanded)
		{
			foreach (var item in parent.Items)
			{
				if (parent.ItemContainerGenerator.ContainerFromItem(item) is TreeViewItem container)
				{
					container.IsExpanded = expanded;
					if (expanded)
						container.UpdateLayout();
					SetExpanded(container, expanded);
				}
			}
		}
	}

	public class RadTreeViewItem : TreeViewItem
	{
		private bool raisingPreview;

		protected override DependencyObject GetContainerForItemOverride() => new RadTreeViewItem();

		protected override bool IsItemItsOwnContainerOverride(object item) => item is TreeViewItem;

		protected override void OnExpanded(RoutedEventArgs e)
		{
			if (!raisingPreview)
			{
				raisingPreview = true;
				try
				{
					var preview = new RadRoutedEventArgs(RadTreeView.PreviewExpandedEvent, this);
					RaiseEvent(preview);
					if (preview.Handled)
					{
						IsExpanded = false;
						return;
					}
				}
				finally
				{
					raisingPreview = false;
				}
			}
			base.OnExpanded(e);
		}
	}

	public static class RadToolTipService
	{
		public static readonly DependencyProperty ToolTipContentProperty = DependencyProperty.RegisterAttached(
			"ToolTipContent", typeof(object), typeof(RadToolTipService), new PropertyMetadata(null, OnToolTipContentChanged));

		public static readonly DependencyProperty ToolTipContentTemplateProperty = DependencyProperty.RegisterAttached(
			"ToolTipContentTemplate", typeof(DataTemplate), typeof(RadToolTipService), new PropertyMetadata(null, OnToolTipContentChanged));

		public static void SetToolTipContent(DependencyObject element, object value) => element.SetValue(ToolTipContentProperty, value);

		public static void SetToolTipContentTemplate(DependencyObject element, DataTemplate value) => element.SetValue(ToolTipContentTemplateProperty, value);

		public static void SetInitialShowDelay(DependencyObject element, int value) => ToolTipService.SetInitialShowDelay(element, value);

		public static void SetBetweenShowDelay(DependencyObject element, int value) => ToolTipService.SetBetweenShowDelay(element, value);

		public static void SetVerticalOffset(DependencyObject element, int value) => ToolTipService.SetVerticalOffset(element, value);

		private static void OnToolTipContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var content = d.GetValue(ToolTipContentProperty);
			var template = (DataTemplate)d.GetValue(ToolTipContentTemplateProperty);
			ToolTipService.SetToolTip(d, content == null ? null : new ToolTip { Content = content, ContentTemplate = template });
		}
	}
}

namespace Telerik.Windows.Controls.Animation
{
	public static class AnimationManager
	{
		public static readonly DependencyProperty IsAnimationEnabledProperty = DependencyProperty.RegisterAttached(
			"IsAnimationEnabled", typeof(bool), typeof(AnimationManager), new PropertyMetadata(true));

		public static bool IsGlobalAnimationEnabled { get; set; } = true;

		public static void SetIsAnimationEnabled(DependencyObject element, bool value) => element.SetValue(IsAnimationEnabledProperty, value);
	}
}

namespace Telerik.Windows.Controls.Spreadsheet
{
	// The project imports this namespace (TooltipsHelper.cs) without using a type of it.
	internal static class NamespaceMarker
	{
	}
}
