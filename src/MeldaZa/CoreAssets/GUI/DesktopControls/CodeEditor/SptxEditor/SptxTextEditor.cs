/*
 * An AvalonEdit-based WPF editor for a block-structured text format that wires up syntax
 * highlighting, a keyword colorizer, folding, an error margin, a context menu, and undo, redo,
 * fold and find commands. After the first Loaded event, a half-second timer re-parses the document
 * through the region strategy. When the parsed regions differ from the previous pass, it rebuilds
 * CodeTreeItems, refreshes fold markers and passes table line numbers to the colorizer. The region
 * strategy is created only in the Loaded handler, so SetText, UpdateText and the fold commands
 * need the control to have loaded first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense;
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor;
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.SearchAndReplace;
using MeldaZa.CoreAssets.GUI.DesktopControls.Menu;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.Localizer;
using Telerik.Windows.Controls;
using Validation;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.SptxEditor
{
	public sealed class SptxTextEditor : TextEditor, INotifyPropertyChanged, ISptxTextEditor
	{
		/// <summary>
		/// Ctrl+wheel zoom keeps FontSize within this bound and FontMinSize below; a step that
		/// would cross a bound lands exactly on it.
		/// </summary>
		private const double FontMaxSize = 30.0;

		private const double FontMinSize = 10.0;

		/// <summary>
		/// Block name treated as the root: its region is never collapsed by the collapse command,
		/// and it is passed to the region strategy when the control first loads.
		/// </summary>
		public static readonly DependencyProperty RootBlockNameProperty = DependencyProperty.Register("RootBlockName", typeof(string), typeof(SptxTextEditor), new PropertyMetadata("Main"));

		/// <summary>
		/// The default is a do-nothing command shared as metadata default, so the Format menu item
		/// and its key binding have no effect until a host sets this property.
		/// </summary>
		public static readonly DependencyProperty ReformatCommandProperty = DependencyProperty.Register("ReformatCommand", typeof(DelegateCommand), typeof(SptxTextEditor), new PropertyMetadata(new DelegateCommand(delegate
		{
		})));

		/// <summary>
		/// The metadata default is a single collection shared by every instance, which is why the
		/// constructor assigns each editor its own collection.
		/// </summary>
		private static readonly DependencyPropertyKey CodeTreeItemsPropertyKey = DependencyProperty.RegisterReadOnly("CodeTreeItems", typeof(CustomObservableCollection<CodeTreeNode>), typeof(SptxTextEditor), new PropertyMetadata(new CustomObservableCollection<CodeTreeNode>()));

		public static readonly DependencyProperty CodeTreeItemsProperty = SptxTextEditor.CodeTreeItemsPropertyKey.DependencyProperty;

		/// <summary>
		/// Separates the first Loaded event, which builds the strategy, timer and search panel,
		/// from later reloads, which only restart the timer.
		/// </summary>
		private bool loadedOnce;
		private DispatcherTimer dispatcherTimer;
		private readonly FoldingManager foldingManager;
		private readonly SptxTextColorizer textColorizer = new SptxTextColorizer();

		private SptxRegionStrategy sptxRegionStrategy;
		private SearchAndReplacePanel searchAndReplacePanel;

		public MeldaZa.CoreAssets.GUI.Framework.Collections.CustomObservableCollection<CodeTreeNode> CodeTreeItems
		{
			get
			{
				return (MeldaZa.CoreAssets.GUI.Framework.Collections.CustomObservableCollection<CodeTreeNode>)GetValue(SptxTextEditor.CodeTreeItemsProperty);
			}
			protected set
			{
				SetValue(SptxTextEditor.CodeTreeItemsPropertyKey, value);
			}
		}

		public DelegateCommand UndoCommand
		{
			get;
		}

		public DelegateCommand RedoCommand
		{
			get;
		}

		public DelegateCommand CollapseAllBlocksCommand
		{
			get;
		}

		public DelegateCommand ExpandAllBlocksCommand
		{
			get;
		}

		public DelegateCommand FindAndReplaceCommand
		{
			get;
		}

		public DelegateCommand ReformatCommand
		{
			get
			{
				return (DelegateCommand)GetValue(ReformatCommandProperty);
			}
			set
			{
				SetValue(ReformatCommandProperty, value);
			}
		}

		public string RootBlockName
		{
			get
			{
				return (string)GetValue(RootBlockNameProperty);
			}
			set
			{
				SetValue(RootBlockNameProperty, value);
			}
		}

		/// <summary>
		/// True only while MyExecuteUndo is running, so handlers reached through the resulting text
		/// change can tell an undo from ordinary editing.
		/// </summary>
		public bool IsExecutingUndo
		{
			get;
			private set;
		}

		public bool IsExecutingRedo
		{
			get;
			private set;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public event EventHandler CaretPositionChanged;

		public SptxTextEditor()
			: base(new CustomTextArea())
		{
			base.Options.EnableVirtualSpace = false;
			base.Options.EnableHyperlinks = true;
			base.Options.HighlightCurrentLine = true;
			base.Options.ConvertTabsToSpaces = true;
			base.Options.IndentationSize = 4;
			base.Options.EnableTextDragDrop = true;
			CodeTreeItems = new CustomObservableCollection<CodeTreeNode>();
			base.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
			base.FontFamily = new FontFamily("Consolas, Courier");
			foldingManager = FoldingManager.Install(base.TextArea);
			base.TextArea.TextView.BackgroundRenderers.Add(new SptxFoldingIndentLinesManager(foldingManager));
			((TextAreaInputHandler)base.TextArea.DefaultInputHandler).CommandBindings.Add(new CommandBinding(JsEditor.Commands.CodeTextEditorCommands.ReformatCommand, (object _, ExecutedRoutedEventArgs _) =>
			{
				ReformatCommand.Execute(null);
			}));
			base.TextChanged += OnTextChanged;
			UndoCommand = new DelegateCommand(MyExecuteUndoCommand, MyCanExecuteUndoCommand);
			RedoCommand = new DelegateCommand(MyExecuteRedoCommand, MyCanExecuteRedoCommand);
			CollapseAllBlocksCommand = new DelegateCommand(MyExecuteCollapseAllBlocksCommandCommand);
			ExpandAllBlocksCommand = new DelegateCommand(MyExecuteExpandAllBlocksCommand);
			FindAndReplaceCommand = new DelegateCommand(MyExecuteFindAndReplaceCommand);
			LoadHighlighting();
			SubscribeEvents();
			// Lets the editor take over any routed undo or redo, including the context menu's,
			// before the default bindings handle it.
			CommandManager.AddPreviewExecutedHandler(this, PreviewExecutedHandler);
			base.TextArea.Caret.PositionChanged += CaretOnPositionChanged;
			// CaretPositionChanged is raised from the caret event, arrow-key release, text changes
			// and mouse-up, so one user action can raise it several times.
			KeyUp += MySptxEditor_OnPositionKeyDown;
			base.TextChanged += MySptxEditor_TextChanged;
			PreviewMouseLeftButtonUp += MySptxEditor_CaretPositionChanged;
			SetupContextMenu();
		}

		public ICSharpCode.AvalonEdit.Document.DocumentLine GetLineByCaretOffset()
		{
			return base.Document.GetLineByOffset(base.CaretOffset);
		}

		/// <summary>
		/// Replaces all text as one undoable change between BeginChange and EndChange, then
		/// restores the caret and forces a rebuild of the code tree. Identical text, compared
		/// ordinally, returns before anything is touched.
		/// </summary>
		public void UpdateText(string text)
		{
			if (string.Equals(text, base.Document.Text, StringComparison.Ordinal))
			{
				return;
			}
			TextViewPosition position = base.TextArea.Caret.Position;
			try
			{
				base.BeginChange();
				// Replace is used on a non-empty document; an empty document takes the Text setter
				// instead.
				if (base.Document.TextLength > 0)
				{
					base.Document.Replace(0, base.Document.TextLength, text);
				}
				else
				{
					base.Document.Text = text;
				}
				AvalonEditCommands.ConvertTabsToSpaces.Execute(null, this);
				base.TextArea.Caret.Position = position;
				base.TextArea.Caret.BringCaretToView();
				base.TextArea.Caret.Show();
				OnCaretPositionChanged();
				// force makes the tree and folds refresh even when the region list is the same as
				// before.
				UpdateRegions(force: true);
			}
			finally
			{
				base.EndChange();
			}
		}

		/// <summary>
		/// Unlike UpdateText, this can clear undo history and clears the regions first. Null
		/// becomes an empty string. The caret is restored to its earlier line and column even if
		/// the text is unchanged.
		/// </summary>
		public void SetText(string text, bool clearStack = true)
		{
			TextViewPosition position = base.TextArea.Caret.Position;
			if (!string.Equals(base.Document.Text, text))
			{
				base.Document.Text = text ?? string.Empty;
				AvalonEditCommands.ConvertTabsToSpaces.Execute(null, this);
			}
			base.TextArea.Caret.Position = position;
			base.TextArea.Caret.BringCaretToView();
			base.TextArea.Caret.Show();
			OnCaretPositionChanged();
			if (clearStack)
			{
				// Clearing is tried a second time after an InvalidOperationException; a second
				// failure propagates to the caller.
				try
				{
					base.Document.UndoStack.ClearAll();
				}
				catch (InvalidOperationException)
				{
					base.Document.UndoStack.ClearAll();
				}
			}
			InvalidateCommands();
			// Emptying the cached regions means UpdateRegions compares against an empty list. Any
			// document with at least one region therefore counts as changed and rebuilds the tree;
			// a document with none leaves the tree empty.
			sptxRegionStrategy.Regions.Clear();
			CodeTreeItems.Clear();
			UpdateRegions();
		}

		public void InitializeErrorDisplay(IList<CodeFeedbackInfo> codeFeedback)
		{
			base.TextArea.TextView.BackgroundRenderers.Add(new SptxErrorHighlightingManager(codeFeedback));
			// Only one ErrorsMargin is kept; any existing one is removed before the new one is
			// added.
			UIElement uIElement = base.TextArea.LeftMargins.FirstOrDefault((UIElement m) => m is ErrorsMargin);
			if (uIElement != null)
			{
				base.TextArea.LeftMargins.Remove(uIElement);
			}
			base.TextArea.LeftMargins.Add(new ErrorsMargin(codeFeedback));
		}

		public void InvalidateCommands()
		{
			UndoCommand.InvalidateCanExecute();
			RedoCommand.InvalidateCanExecute();
		}

		public void AddKeyWordsHighlighting(List<MemberName> keyWords)
		{
			textColorizer.SetKeywords(keyWords.Select((MemberName x) => x.Name));
		}

		public void Redraw()
		{
			base.TextArea.TextView.Redraw();
		}

		/// <summary>
		/// Scrolls first, then moves the caret to the offset for the same line and column, which
		/// AvalonEdit counts from 1.
		/// </summary>
		public void ScrollToExt(int line, int column)
		{
			ScrollTo(line, column);
			int offset = base.Document.GetOffset(line, column);
			base.CaretOffset = offset;
		}

		protected void OnCaretPositionChanged()
		{
			this.CaretPositionChanged?.Invoke(this, EventArgs.Empty);
		}

		protected void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			this.PropertyChanged?.Invoke(this, e);
		}

		private void MySptxEditor_CaretPositionChanged(object sender, MouseButtonEventArgs e)
		{
			OnCaretPositionChanged();
		}

		private void MySptxEditor_OnPositionKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Left || e.Key == Key.Right)
			{
				OnCaretPositionChanged();
			}
		}

		private void MySptxEditor_TextChanged(object sender, EventArgs e)
		{
			OnCaretPositionChanged();
		}

		private void CaretOnPositionChanged(object sender, EventArgs e)
		{
			OnCaretPositionChanged();
		}

		private void OnTextChanged(object sender, EventArgs e)
		{
			InvalidateCommands();
		}

		private void OnEditorPreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			// Equality with Control alone means Ctrl+Shift+wheel, for example, scrolls normally
			// instead of zooming. Handling the event stops the view from also scrolling.
			if (Keyboard.Modifiers == ModifierKeys.Control)
			{
				UpdateFontSize(e.Delta > 0);
				e.Handled = true;
			}
		}

		private void PreviewExecutedHandler(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
		{
			if (executedRoutedEventArgs.Command is RoutedCommand routedCommand)
			{
				// Matching is by the routed command's Name against the localized Strings text,
				// ignoring case, and not by command identity. A match runs the editor's own undo
				// or redo and marks the event handled so the built-in handler does not run too.
				if (string.Equals(routedCommand.Name, Strings.StringUndo, StringComparison.OrdinalIgnoreCase))
				{
					MyExecuteUndo();
					executedRoutedEventArgs.Handled = true;
				}
				else if (string.Equals(routedCommand.Name, Strings.StringRedo, StringComparison.OrdinalIgnoreCase))
				{
					MyExecuteRedo();
					executedRoutedEventArgs.Handled = true;
				}
			}
		}

		private void OnEditorLoaded(object sender, RoutedEventArgs e)
		{
			if (loadedOnce)
			{
				dispatcherTimer.Start();
				return;
			}
			// RootBlockName is read only here, so changing it after the first load does not affect
			// the strategy.
			sptxRegionStrategy = new SptxRegionStrategy(RootBlockName);
			dispatcherTimer = new DispatcherTimer();
			dispatcherTimer.Interval = TimeSpan.FromSeconds(0.5);
			dispatcherTimer.Tick += delegate
			{
				UpdateRegions();
			};
			dispatcherTimer.Start();
			loadedOnce = true;
			// The selection renderer and search panel are added later on the application thread,
			// so FindAndReplaceCommand does nothing until that callback has run.
			LayoutHelper.BeginInvokeOnApplicationThread(delegate
			{
				base.TextArea.TextView.BackgroundRenderers.Add(new SelectionRenderer(base.TextArea, null));
				searchAndReplacePanel = SearchAndReplacePanel.Install(this);
			});
		}

		private void OnEditorUnloaded(object sender, RoutedEventArgs e)
		{
			// The timer is stopped rather than discarded, so a later Loaded event can restart it.
			dispatcherTimer?.Stop();
		}

		private void MyExecuteCollapseAllBlocksCommandCommand(object parameter)
		{
			// A fold is collapsed only when its start offset matches a head item whose name is not
			// the root block name, so the root block stays open and folds with no matching head
			// item are untouched.
			foreach (FoldingSection allFolding in foldingManager.AllFoldings)
			{
				if (sptxRegionStrategy.HeadSptxItems.Any((SptxRegionStrategy.SptxRegionStartStackItem x) => !StringHelpers.EqualsIgnoreCase(x.Name, RootBlockName) && x.Offset == allFolding.StartOffset))
				{
					allFolding.IsFolded = true;
				}
			}
			Redraw();
		}

		private void MyExecuteExpandAllBlocksCommand(object parameter)
		{
			// Only the first folding titled with the root block name is expanded by the title
			// test; others are expanded only if their start offset matches a head item.
			bool flag = true;
			foreach (FoldingSection allFolding in foldingManager.AllFoldings)
			{
				if (StringHelpers.EqualsIgnoreCase(allFolding.Title, RootBlockName) && flag)
				{
					flag = false;
					allFolding.IsFolded = false;
				}
				else if (sptxRegionStrategy.HeadSptxItems.Any((SptxRegionStrategy.SptxRegionStartStackItem x) => x.Offset == allFolding.StartOffset))
				{
					allFolding.IsFolded = false;
				}
			}
			Redraw();
		}

		private void MyExecuteUndoCommand(object parameter)
		{
			MyExecuteUndo();
		}

		private void MyExecuteRedoCommand(object parameter)
		{
			MyExecuteRedo();
		}

		private void MyExecuteUndo()
		{
			// The flag is reset in finally, so it goes back to false even if the undo throws.
			try
			{
				IsExecutingUndo = true;
				if (base.CanUndo)
				{
					base.Document.UndoStack.Undo();
				}
			}
			finally
			{
				IsExecutingUndo = false;
			}
		}

		private void MyExecuteRedo()
		{
			try
			{
				IsExecutingRedo = true;
				if (base.CanRedo)
				{
					base.Document.UndoStack.Redo();
				}
			}
			finally
			{
				IsExecutingRedo = false;
			}
		}

		/// <summary>
		/// Toggles the panel: a closed panel opens, an open one closes.
		/// </summary>
		private void MyExecuteFindAndReplaceCommand(object parameter)
		{
			if (searchAndReplacePanel == null)
			{
				return;
			}
			if (searchAndReplacePanel.IsClosed)
			{
				searchAndReplacePanel.Open();
			}
			else
			{
				searchAndReplacePanel.Close();
			}
		}

		private bool MyCanExecuteUndoCommand(object parameter)
		{
			return base.Document.UndoStack.CanUndo;
		}

		private bool MyCanExecuteRedoCommand(object parameter)
		{
			return base.Document.UndoStack.CanRedo;
		}

		private void LoadHighlighting()
		{
			HighlightingManager.Instance.RegisterHighlighting("SptxHighlightingDefinition", Array.Empty<string>(), new SptxHighlightingDefinition());
			base.SyntaxHighlighting = HighlightingManager.Instance.GetDefinition("SptxHighlightingDefinition");
			// Inserted at the front of the transformer list, so the keyword and table colorizer
			// runs before the transformers already present.
			base.TextArea.TextView.LineTransformers.Insert(0, textColorizer);
		}

		/// <summary>
		/// Steps by one point and clamps to the range. For example, 29.5 rises to Math.Min(30,
		/// 30.5) = 30, and at 30 nothing changes.
		/// </summary>
		private void UpdateFontSize(bool increase)
		{
			double fontSize = base.FontSize;
			if (increase)
			{
				if (fontSize < FontMaxSize)
				{
					double num = Math.Min(FontMaxSize, fontSize + 1.0);
					base.FontSize = num;
				}
			}
			else if (fontSize > FontMinSize)
			{
				double num2 = Math.Max(FontMinSize, fontSize - 1.0);
				base.FontSize = num2;
			}
		}

		private void StyleMenu(RadContextMenu menu)
		{
			// FindResource throws if either resource key is absent from application resources.
			System.Windows.Controls.ControlTemplate template = (System.Windows.Controls.ControlTemplate)Application.Current.FindResource("CustomRadMenuItemTemplate");
			DataTemplate headerTemplate = (DataTemplate)Application.Current.FindResource("ContextMenuItemHeaderTemplate");
			foreach (object item in (IEnumerable)menu.Items)
			{
				if (item is RadMenuItem radMenuItem)
				{
					radMenuItem.Padding = new Thickness(5.0, 7.0, 5.0, 7.0);
					if (!radMenuItem.IsSeparator)
					{
						radMenuItem.Template = template;
						radMenuItem.HeaderTemplate = headerTemplate;
						radMenuItem.Width = 160.0;
						// The plain string header is wrapped for the header template, and the
						// gesture text is cleared; separators keep only the padding and alignment
						// settings.
						radMenuItem.Header = new ContextMenuItemData(radMenuItem.Header as string);
						radMenuItem.InputGestureText = null;
					}
					radMenuItem.VerticalAlignment = VerticalAlignment.Center;
					radMenuItem.VerticalContentAlignment = VerticalAlignment.Center;
				}
			}
		}

		private void SetupContextMenu()
		{
			RadContextMenu radContextMenu = new RadContextMenu();
			radContextMenu.IconColumnWidth = 10.0;
			// Undo and Redo items use ApplicationCommands, which PreviewExecutedHandler intercepts
			// by name.
			radContextMenu.Items.Add(new RadMenuItem
			{
				Header = Strings.StringUndo,
				Command = ApplicationCommands.Undo
			});
			radContextMenu.Items.Add(new RadMenuItem
			{
				Header = Strings.StringRedo,
				Command = ApplicationCommands.Redo
			});
			radContextMenu.Items.Add(new RadMenuItem
			{
				IsSeparator = true
			});
			radContextMenu.Items.Add(new RadMenuItem
			{
				Header = Strings.StringCut,
				Command = ApplicationCommands.Cut
			});
			radContextMenu.Items.Add(new RadMenuItem
			{
				Header = Strings.StringCopy,
				Command = ApplicationCommands.Copy
			});
			radContextMenu.Items.Add(new RadMenuItem
			{
				Header = Strings.StringPaste,
				Command = ApplicationCommands.Paste
			});
			radContextMenu.Items.Add(new RadMenuItem
			{
				IsSeparator = true
			});
			radContextMenu.Items.Add(new RadMenuItem
			{
				Header = Strings.StringFind,
				Command = ApplicationCommands.Find
			});
			radContextMenu.Items.Add(new RadMenuItem
			{
				Header = Strings.StringReplace,
				Command = ApplicationCommands.Replace
			});
			radContextMenu.Items.Add(new RadMenuItem
			{
				IsSeparator = true
			});
			// Uses the same routed command the constructor binds to ReformatCommand.
			radContextMenu.Items.Add(new RadMenuItem
			{
				Header = Strings.StringFormat,
				Command = JsEditor.Commands.CodeTextEditorCommands.ReformatCommand
			});
			StyleMenu(radContextMenu);
			SetValue(RadContextMenu.ContextMenuProperty, radContextMenu);
		}

		/// <summary>
		/// Re-parses the document and compares the region list before and after with SequenceEqual.
		/// When nothing changed and force is false it returns early, so the timer's twice-a-second
		/// calls cost only a parse.
		/// </summary>
		private void UpdateRegions(bool force = false)
		{
			List<SptxRegionStrategy.RegionInfo> startRegions = sptxRegionStrategy.Regions.ToList();
			sptxRegionStrategy.UpdateRegions(base.Document, out List<SptxRegionStrategy.SptxRegionStartStackItem> headBlockItems);
			List<SptxRegionStrategy.RegionInfo> newRegions = sptxRegionStrategy.Regions.ToList();
			if (startRegions.SequenceEqual(newRegions) && !force)
			{
				return;
			}
			IList<CodeTreeNode> collection = CodeTreeNodeHelper.Create(headBlockItems);
			// Receives the old and new node lists before the old contents are cleared.
			CodeTreeNodeHelper.SynchronizeMetadata(CodeTreeItems, collection);
			CodeTreeItems.Clear();
			CodeTreeItems.AddRange(collection, true);
			// -1 is passed as the first error offset, meaning no parse error is reported to the
			// folding manager.
			foldingManager.UpdateFoldings(sptxRegionStrategy.Regions.Select((SptxRegionStrategy.RegionInfo x) => x.Folding), -1);
			List<SptxRegionStrategy.RegionInfo> list = (from x in newRegions
				where StringHelpers.EqualsIgnoreCase(x.TokenName, "TABLE")
				select x).ToList();
			List<int> list2 = new List<int>();
			List<int> list3 = new List<int>();
			foreach (SptxRegionStrategy.RegionInfo item in list)
			{
				for (int i = item.StartLineNumber; i <= item.EndLineNumber; i++)
				{
					list2.Add(i);
				}
				if (item.HeaderLineNumber != -1)
				{
					list3.Add(item.HeaderLineNumber);
				}
			}
			textColorizer.SetTableCache(list2, list3);
			// Redraw makes the new fold and table colors show at once instead of on the next
			// repaint.
			base.TextArea.TextView.Redraw();
		}

		private void SubscribeEvents()
		{
			base.PreviewMouseWheel += OnEditorPreviewMouseWheel;
			base.Loaded += OnEditorLoaded;
			base.Unloaded += OnEditorUnloaded;
		}
	}
}
