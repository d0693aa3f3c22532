/*
 * Attaches rich tooltips to WPF elements through two attached properties, Tooltip and
 * SimpleTooltip, each holding a TooltipContent, and also offers a static catalog of ready-made
 * TooltipContent values for commands. Setting either property runs a change callback that applies
 * the tooltip at once if the element is loaded, or subscribes a one-shot Loaded handler otherwise.
 * Applying reads the property back from the element, redirects a drop-down button to an inner
 * grid, and configures RadToolTipService with the content, a lazily found application template and
 * fixed timings. The only shared state is the two cached templates and the catalog instances.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Spreadsheet;
using MeldaZa.CoreAssets.GUI.DesktopControls;
using MeldaZa.Products.Wall.ViewModels.Dto;

namespace MeldaZa.Products.Wall.ViewModels
{
	internal static class TooltipsHelper
	{
		/// <summary>
		/// XAML-style setter for the SimpleTooltip attached property; a changed value fires
		/// SimpleTooltipContentPropertyChanged, which does the wiring, while assigning the same
		/// instance again raises no change and so does not reapply.
		/// </summary>
		public static void SetSimpleTooltip(DependencyObject element, TooltipContent value)
		{
			element.SetValue(SimpleTooltipProperty, value);
		}

		/// <summary>
		/// Returns null when the property was never set, since its registered default is null.
		/// </summary>
		public static TooltipContent GetSimpleTooltip(DependencyObject element)
		{
			return (TooltipContent)element.GetValue(SimpleTooltipProperty);
		}

		/// <summary>
		/// Setter for the Tooltip attached property; a changed value runs
		/// TooltipContentPropertyChanged and so the full-template wiring.
		/// </summary>
		public static void SetTooltip(DependencyObject element, TooltipContent value)
		{
			element.SetValue(TooltipProperty, value);
		}

		/// <summary>
		/// Returns the stored content or the null default; read after load to get the value handed
		/// to the tooltip service.
		/// </summary>
		public static TooltipContent GetTooltip(DependencyObject element)
		{
			return (TooltipContent)element.GetValue(TooltipProperty);
		}

		/// <summary>
		/// One-shot Loaded handler for the full template; ApplyRegularTooltip detaches it, so each
		/// subscription configures the element once.
		/// </summary>
		private static void DefaultContentElement_Loaded(object sender, RoutedEventArgs e)
		{
			ApplyRegularTooltip(sender);
		}

		/// <summary>
		/// One-shot Loaded handler for the simple template, detached again by ApplySimpleTooltip.
		/// </summary>
		private static void SimpleContentElement_Loaded(object sender, RoutedEventArgs e)
		{
			ApplySimpleTooltip(sender);
		}

		/// <summary>
		/// Reads the Tooltip value from the element that owns the attached property before any
		/// redirection, because for a drop-down button the tooltip is installed on an inner grid
		/// that never carried the property; senders that are not FrameworkElements are ignored.
		/// </summary>
		private static void ApplyRegularTooltip(object sender)
		{
			var frameworkElement = sender as FrameworkElement;
			if (frameworkElement == null)
			{
				return;
			}

			// Detaching here stops a later Loaded event, which WPF raises again when an element is
			// re-added to a tree, from reapplying the settings and repainting the grid.
			frameworkElement.Loaded -= DefaultContentElement_Loaded;

			var tooltip = GetTooltip(frameworkElement);

			// The returned element is either an inner grid or the sender itself, and the tooltip
			// settings go to whichever comes back.
			frameworkElement = ApplyTooltipToDropDownButton(sender);
			ApplyTooltip(frameworkElement, tooltip, TooltipTemplateLazy.Value);
		}

		/// <summary>
		/// Same sequence as ApplyRegularTooltip, but it reads SimpleTooltip and uses the simple
		/// template.
		/// </summary>
		private static void ApplySimpleTooltip(object sender)
		{
			var frameworkElement = sender as FrameworkElement;
			if (frameworkElement == null)
			{
				return;
			}

			frameworkElement.Loaded -= SimpleContentElement_Loaded;

			var tooltip = GetSimpleTooltip(frameworkElement);

			frameworkElement = ApplyTooltipToDropDownButton(sender);
			ApplyTooltip(frameworkElement, tooltip, SimpleTooltipTemplateLazy.Value);
		}

		/// <summary>
		/// Catalog of shared TooltipContent instances, each created once when the type initializes
		/// and built from two strings whose second is a description; a few first or second strings
		/// come from the localizer instead of literals.
		/// </summary>
		public static TooltipContent ScopeSelect { get; } = new TooltipContent("Select", "Select various model items");

		public static TooltipContent ScopeProject { get; } = new TooltipContent("Project", "Specify various project parameters");

		public static TooltipContent RibbonDefine { get; } = new TooltipContent("Define", "Add definitions used in the project");

		public static TooltipContent ScopeDisplay { get; } = new TooltipContent("Display", "Toggle on/off model items");

		public static TooltipContent ScopeGrids { get; } = new TooltipContent("Grids", "Add new or edit existing grids");

		public static TooltipContent ScopePlates { get; } = new TooltipContent("Plates", "Create rectangular, circular or polygonal plates");

		public static TooltipContent ScopeStiffeners { get; } = new TooltipContent("Stiffeners", "Create horizontal or vertical stiffeners");

		public static TooltipContent ScopeColumns { get; } = new TooltipContent("Columns", "Define and add columns to the model");

		public static TooltipContent ScopePiles { get; } = new TooltipContent("Piles", "Define and add piles to the model");

		public static TooltipContent ScopeNodes { get; } = new TooltipContent("Nodes", "Create a single node or multiple nodes in linear or circular pattern");

		public static TooltipContent ScopeLoads { get; } = new TooltipContent("Loads", "Assign loads to the model");

		public static TooltipContent ScopeRestraints { get; } = new TooltipContent("Restraints", "Assign restraints to the model");

		public static TooltipContent ScopeExecute { get; } = new TooltipContent("Solve (F5)", "Specify various solver options and run solver");

		public static TooltipContent ScopeResults { get; } = new TooltipContent("Results", "View solution contours & diagrams");

		public static TooltipContent ScopeContours { get; } = new TooltipContent("Contours", "View solution contours");

		public static TooltipContent ScopeDiagrams { get; } = new TooltipContent("Diagrams", "View solution force diagrams");

		public static TooltipContent RibbonResults { get; } = new TooltipContent("Tables (F6)", "Open Tables to evaluate input and output data");

		public static TooltipContent RibbonReporter { get; } = new TooltipContent("Reporter (F7)", "Open Reporter to customize and print reports");

		public static TooltipContent AddToReport { get; } = new TooltipContent("Add to Report", "Add diagram in the active viewport to the report");

		public static TooltipContent PrintExport { get; } = new TooltipContent("Print/Export", "Print or Export the diagram in the active viewport");

		public static TooltipContent CleanReport { get; } = new TooltipContent("Clean Report", "Remove all user added diagrams from the report");

		public static TooltipContent RibbonViewports { get; } = new TooltipContent("Viewports", "Select from a set of predefined viewport configurations");

		public static TooltipContent ViewportsTwoVertical { get; } = new TooltipContent("Two verticals", "Display two vertical viewports");

		public static TooltipContent ViewportsTwoHorizontal { get; } = new TooltipContent("Two horizontals", "Display two horizontal viewports");

		public static TooltipContent ViewportsFourEquals { get; } = new TooltipContent("Four equals", "Display four equal viewports");

		public static TooltipContent ViewportsNewWindow { get; } = new TooltipContent("New window", "Create a new floating viewport");

		public static TooltipContent RibbonSettings { get; } = new TooltipContent("Settings", "Modify various program settings");

		public static TooltipContent GridAddVertical { get; } = new TooltipContent("Add-V", "Add single vertical gridline");

		public static TooltipContent GridAddHorizontal { get; } = new TooltipContent("Add-H", "Add single horizontal gridline");

		public static TooltipContent GridGenerate { get; } = new TooltipContent("Generate", "Generate a set of horizontal and/or vertical gridlines");

		public static TooltipContent PlatesRectangle { get; } = new TooltipContent("Draw rectangle", "Create a rectangular plate");

		public static TooltipContent PlatesCircle { get; } = new TooltipContent("Draw circle by radius", "Create circular plate by specifying center point and radius");

		public static TooltipContent PlatesCircleByTangentPoints { get; } = new TooltipContent(CoreAssets.Localizer.Strings.StringDrawCircleByTangentPoints, "Create circular plate by specifying three tangent points");

		public static TooltipContent PlatesCircleByDiameter { get; } = new TooltipContent(CoreAssets.Localizer.Strings.StringDrawCircleByDiameter, "Create circular plate by specifying its diameter");

		public static TooltipContent PlatesPolygon { get; } = new TooltipContent("Draw polygon", "Create polygonal plate by specifying its vertices");

		public static TooltipContent LoadsUniformAreaLoads { get; } = new TooltipContent("Uniform Area Loads", "Assign uniform area loads to the model");

		public static TooltipContent LoadsLinearAreaLoads { get; } = new TooltipContent("Linear Area Loads", "Assign linear area loads to the model");

		public static TooltipContent LoadsUniformLineLoads { get; } = new TooltipContent("Uniform Line Loads", "Assign uniform line loads to the model");

		public static TooltipContent LoadsPointLoads { get; } = new TooltipContent("Point Loads", "Assign point loads to the model");

		public static TooltipContent NodesCircular { get; } = new TooltipContent("Add nodes in circular pattern", "Create a circular nodes pattern based on spacing or number of nodes");

		public static TooltipContent NodesLinear { get; } = new TooltipContent("Add nodes in linear pattern", "Create a linear nodes pattern based on spacing or number of nodes");

		public static TooltipContent NodesSingle { get; } = new TooltipContent("Add single node", "Create a single node at a point");

		public static TooltipContent StiffenersSolid { get; } = new TooltipContent("Solid stiffeners", "Add a solid stiffener");

		public static TooltipContent StiffenersNull { get; } = new TooltipContent("Null stiffeners", "Add a null stiffener");

		/// <summary>
		/// Entries from here through SelectMeasure pass an empty first string and carry text only
		/// in the second.
		/// </summary>
		public static TooltipContent DisplayShowHideLinearSurfaceLoads { get; } = new TooltipContent("", "Show/Hide linear area loads");

		public static TooltipContent DisplayShowHideUniformSurfaceLoads { get; } = new TooltipContent("", "Show/Hide uniform area loads");

		public static TooltipContent DisplayShowHideLinearLoads { get; } = new TooltipContent("", "Show/Hide uniform line loads");

		public static TooltipContent DisplayShowHidePointLoads { get; } = new TooltipContent("", "Show/Hide point loads");

		public static TooltipContent ApplicationNewProject { get; } = new TooltipContent("", "New");

		public static TooltipContent ApplicationOpenProject { get; } = new TooltipContent("", "Open");

		public static TooltipContent ApplicationSaveProject { get; } = new TooltipContent("", "Save");

		public static TooltipContent ApplicationUndo { get; } = new TooltipContent("", "Undo (Ctrl+Z)");

		public static TooltipContent ApplicationRedo { get; } = new TooltipContent("", "Redo (Ctrl+Y)");

		public static TooltipContent GridSelect { get; } = new TooltipContent("", "Select grids");

		public static TooltipContent GridReorderLabels { get; } = new TooltipContent("", "Reorder Labels");

		public static TooltipContent GridAddGridRow { get; } = new TooltipContent("", "Add grid");

		public static TooltipContent GridAddDeleteRow { get; } = new TooltipContent("", "Delete grid");

		public static TooltipContent SelectDelete { get; } = new TooltipContent("", "Delete");

		/// <summary>
		/// GridDelete and SelectDelete, like GridMove and SelectMove, are separate instances with
		/// equal strings, so editing one entry leaves the other unchanged.
		/// </summary>
		public static TooltipContent GridDelete { get; } = new TooltipContent("", "Delete");

		public static TooltipContent SelectMove { get; } = new TooltipContent("", "Move");

		public static TooltipContent GridMove { get; } = new TooltipContent("", "Move");

		public static TooltipContent SelectCopy { get; } = new TooltipContent("", CoreAssets.Localizer.Strings.StringDuplicate);

		public static TooltipContent SelectMirror { get; } = new TooltipContent("", CoreAssets.Localizer.Strings.StringMirror);

		public static TooltipContent SelectPlatesMerge { get; } = new TooltipContent("", "Plates - Merge");

		public static TooltipContent SelectPlatesSplit { get; } = new TooltipContent("", "Plates - Split");

		public static TooltipContent SelectPlatesOffset { get; } = new TooltipContent("", "Plates - Offset");

		public static TooltipContent SelectNodesAlignVertical { get; } = new TooltipContent("", CoreAssets.Localizer.Strings.StringAlignVertical);

		public static TooltipContent SelectNodesAlignHorizontal { get; } = new TooltipContent("", CoreAssets.Localizer.Strings.StringAlignHorizontal);

		public static TooltipContent SelectMeasure { get; } = new TooltipContent("", CoreAssets.Localizer.Strings.StringMeasureDistanceBetweenTwoPoints);

		/// <summary>
		/// From here on the entries again pass a non-empty first string.
		/// </summary>
		public static TooltipContent TemplatesNewPattern { get; } = new TooltipContent("New Pattern", "Select a new template to work with");

		public static TooltipContent TemplatesDiscard { get; } = new TooltipContent("Discard & Exit", "Discard the current template and exit to spWall");

		public static TooltipContent TemplatesSaveAndExit { get; } = new TooltipContent("Save & Exit", "Import the current template into spWall");

		public static TooltipContent LinearSupports { get; } = new TooltipContent("Add linear supports", "Assign linear supports to stiffeners");

		public static TooltipContent NodalRestraints { get; } = new TooltipContent("Add nodal restraints", "Assign nodal restraints to the model");

		/// <summary>
		/// The registered name is the field name with "Property" removed, giving "Tooltip", which
		/// matches the GetTooltip and SetTooltip accessors that XAML looks up; the default is null,
		/// changes invalidate arrange and render, and TooltipContentPropertyChanged runs on each
		/// change.
		/// </summary>
		public static readonly DependencyProperty TooltipProperty =
			DependencyProperty.RegisterAttached(nameof(TooltipProperty).Replace("Property", string.Empty),
				typeof(TooltipContent),
				typeof(TooltipsHelper), 
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.OverridesInheritanceBehavior, TooltipContentPropertyChanged));

		/// <summary>
		/// Resolved from application resources on the first apply and cached afterwards;
		/// Application.Current and the resource key must exist by then, since FindResource throws
		/// for a missing key, and the result is null if the resource is not a DataTemplate.
		/// </summary>
		private static readonly Lazy<DataTemplate>
			TooltipTemplateLazy = new(() => Application.Current.FindResource("MatsDefaultTooltipTemplate") as DataTemplate);
		
		/// <summary>
		/// Same naming rule, yielding "SimpleTooltip"; changes run
		/// SimpleTooltipContentPropertyChanged.
		/// </summary>
		public static readonly DependencyProperty SimpleTooltipProperty =
			DependencyProperty.RegisterAttached(nameof(SimpleTooltipProperty).Replace("Property", string.Empty),
				typeof(TooltipContent),
				typeof(TooltipsHelper), 
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.OverridesInheritanceBehavior, SimpleTooltipContentPropertyChanged));

		/// <summary>
		/// Lazily resolved and cached in the same way as the full template, under its own resource
		/// key.
		/// </summary>
		private static readonly Lazy<DataTemplate>
			SimpleTooltipTemplateLazy = new(() => Application.Current.FindResource("MatsSimpleTooltipTemplate") as DataTemplate);

		/// <summary>
		/// Loaded elements are configured immediately; others wait for Loaded, when the templated
		/// visual tree that ApplyTooltipToDropDownButton searches is in place.
		/// </summary>
		private static void SimpleTooltipContentPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			if (!(dependencyObject is FrameworkElement frameworkElement))
			{
				return;
			}

			// Removing first means repeated changes before load leave a single subscription
			// instead of stacking handlers; removing a handler that was never added does nothing.
			frameworkElement.Loaded -= SimpleContentElement_Loaded;
			if (frameworkElement.IsLoaded)
			{
				ApplySimpleTooltip(dependencyObject);
			}
			else
			{
				frameworkElement.Loaded += SimpleContentElement_Loaded;
			}
		}

		/// <summary>
		/// For a RadDropDownButton, takes the first Grid the Telerik helper finds in the button and
		/// then the first Grid inside that one; if both exist, the inner grid receives the tooltip
		/// instead of the button. A missing level falls back to the sender itself, which callers
		/// have already checked is a FrameworkElement.
		/// </summary>
		private static FrameworkElement ApplyTooltipToDropDownButton(object sender)
		{
			if (sender is RadDropDownButton item)
			{
				var grid = item.GetChildrenOfType<Grid>().FirstOrDefault();

				if (grid != null)
				{
					var grid1 = grid.ChildrenOfType<Grid>().FirstOrDefault();
					if (grid1 != null)
					{
						// A non-null brush makes a WPF panel hit-testable over its empty areas, so
						// the pointer anywhere on the grid can raise the tooltip, and an alpha of
						// 1 out of 255 keeps the fill practically invisible.
						grid1.Background = new SolidColorBrush() {
							Color = System.Windows.Media.Color.FromArgb(1, 255, 255, 255)
						};
						return grid1;
					}
				}
			}

			return sender as FrameworkElement;
		}

		/// <summary>
		/// Sets the content and template, then fixed timings: 1200 ms before the first show, 50 ms
		/// when moving between elements with tooltips, and a vertical offset of 10; a null content
		/// is passed through as given.
		/// </summary>
		private static void ApplyTooltip(DependencyObject dependencyObject, TooltipContent tooltip, DataTemplate template)
		{
			RadToolTipService.SetToolTipContent(dependencyObject, tooltip);
			RadToolTipService.SetToolTipContentTemplate(dependencyObject, template);
			RadToolTipService.SetInitialShowDelay(dependencyObject, 1200);
			RadToolTipService.SetBetweenShowDelay(dependencyObject, 50);
			RadToolTipService.SetVerticalOffset(dependencyObject, 10);
		}

		/// <summary>
		/// Full-template counterpart of SimpleTooltipContentPropertyChanged, with the same rule of
		/// applying immediately or deferring to Loaded.
		/// </summary>
		private static void TooltipContentPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			if (!(dependencyObject is FrameworkElement frameworkElement))
			{
				return;
			}

			// Detaching before attaching keeps at most one pending Loaded handler per element,
			// however often the value changes before load.
			frameworkElement.Loaded -= DefaultContentElement_Loaded;
			if (frameworkElement.IsLoaded)
			{
				ApplyRegularTooltip(dependencyObject);
			}
			else
			{
				frameworkElement.Loaded += DefaultContentElement_Loaded;
			}
		}
	}
}
