/*
 * A JavaScript code editor built on AvalonEdit that adds intellisense, code folding, comment and
 * reformat commands, a search panel and its own context menu. The constructor installs folding and
 * the command processors, subscribes the event handlers and starts a timer that recomputes folds
 * every two seconds. Loaded restarts that timer and hooks the parent window, and Unloaded stops it
 * and unhooks the window. Typed text and navigation keys reach the intellisense handler only while
 * the editor is writable and intellisense is enabled, while hovers are always forwarded. Adding or
 * removing documentation rebuilds both the completion source and the code info provider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Rendering;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation;
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Commands;
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense;
using MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.SearchAndReplace;
using MeldaZa.CoreAssets.GUI.Framework.Services;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor;

/// <summary>
/// The provided <see cref="IDocumentationProvider"/> is used to enable intellisense.
/// </summary>
public sealed class CodeTextEditor : TextEditor, INotifyPropertyChanged
{
    public static readonly DependencyProperty ShowInsightWindowProperty = DependencyProperty.Register(nameof(ShowInsightWindow), typeof(bool), typeof(CodeTextEditor), new PropertyMetadata(true));
    /// <summary>
    /// Defaults to true; the change callback closes any open intellisense popup when the value
    /// becomes false.
    /// </summary>
    public static readonly DependencyProperty IsIntellisenseEnabledProperty = DependencyProperty.Register(nameof(IsIntellisenseEnabled), typeof(bool), typeof(CodeTextEditor), new PropertyMetadata(true, OnIsIntellisenseEnabledPropertyChanged));

    /// <summary>
    /// These bound Ctrl+wheel zoom, which UpdateFontSize applies one unit at a time within the
    /// range 5 to 60.
    /// </summary>
    private const double FontMaxSize = 60;
    private const double FontMinSize = 5;

    private readonly FoldingManager foldingManager;
    private readonly CustomFoldingStrategy customFoldingStrategy = new();
    private readonly IntellisenseHandler intellisenseHandler;
    /// <summary>
    /// Merges every registered documentation provider, starting with the local variables provider
    /// added in the constructor, and completion members are read from this merged set.
    /// </summary>
    private readonly MergingDocumentationProvider documentationProvider = new();
    /// <summary>
    /// Held in its own field as well as inside the merged provider because each rebuilt
    /// JavaScriptCodeInfoProvider is given it directly.
    /// </summary>
    private readonly LocalVariablesDocumentation localVariablesDocumentation = new();
    private DispatcherTimer realTimeTimer;
    private Window parentWindow;
    /// <summary>
    /// Stops repeated Loaded events from stacking extra selection renderers on the text view.
    /// </summary>
    private bool isRendererInstalled;

    public IDialogService DialogService { get; set; } = new DialogService(new EditorSupport.ApplicationInfoProvider());

    public CodeTextEditor():base(new CustomTextArea())
    {
        Options.EnableVirtualSpace = false;
        Options.EnableHyperlinks = true;
        Options.HighlightCurrentLine = true;
        Options.ConvertTabsToSpaces = true;

        // The handler has to exist before SubscribeEvents runs, because the event handlers call it
        // without a null check.
        intellisenseHandler = new IntellisenseHandler(this, documentationProvider);
        foldingManager = FoldingManager.Install(TextArea);
        CommentsCommandsProcessor.Install(this);
        BeautifierCommandsProcessor.Install(this);

        // Local variables join the merged provider before any external documentation is added.
        documentationProvider.Add(localVariablesDocumentation);

        SubscribeEvents();

        // A preview handler runs before the default command bindings, so marking Undo or Redo
        // handled replaces their normal execution.
        CommandManager.AddPreviewExecutedHandler(this, PreviewExecutedHandler);

        // Folds are refreshed on a two-second tick instead of on every edit. Unloaded stops the
        // timer, and Loaded starts it again.
        realTimeTimer = new DispatcherTimer()
        {
            Interval = TimeSpan.FromSeconds(2),
        };
        realTimeTimer.Tick += (_, _) =>
        {
            UpdateFoldings();
        };
        realTimeTimer.Start();
        SetupContextMenu();
    }

    public event PropertyChangedEventHandler PropertyChanged;
    public event EventHandler<MouseEventArgs> MouseScrollingDown;
    public event EventHandler<MouseEventArgs> MouseScrollingUp;

    public bool IsExecutingUndo { get; private set; }
    public bool IsExecutingRedo { get; private set; }

    public bool IsIntellisenseEnabled
    {
        get { return (bool) GetValue(IsIntellisenseEnabledProperty); }
        set { SetValue(IsIntellisenseEnabledProperty, value); }
    }

    public bool ShowInsightWindow
    {
        get { return (bool) GetValue(ShowInsightWindowProperty); }
        set { SetValue(ShowInsightWindowProperty, value); }
    }

    /// <summary>
    /// Example: at size 59.5, increasing gives Math.Min(60, 60.5) = 60. At size 60 nothing changes.
    /// Decreasing from 5.5 gives Math.Max(5, 4.5) = 5.
    /// </summary>
    public void UpdateFontSize(bool increase)
    {
        var currentFontSize = FontSize;
        if (increase)
        {
            if (currentFontSize < FontMaxSize)
            {
                var newSize = Math.Min(FontMaxSize, currentFontSize + 1);
                FontSize = newSize;
            }
        }

        else
        {
            if (currentFontSize > FontMinSize)
            {
                var newSize = Math.Max(FontMinSize, currentFontSize - 1);
                FontSize = newSize;
            }
        }
    }

    /// <summary>
    /// Add Documentation of the methods and properties
    /// </summary>
    /// <param name="documentation"> A documentation provider that will add the method/property as insight suggestions.</param>
    public void AddIntellisenseDocumentation(IEnumerable<IDocumentationProvider> documentation)
    {
        // After the providers are added, the completion source is refreshed and then a new code
        // info provider is built from the merged members.
        documentationProvider.AddRange(documentation);
        intellisenseHandler.UpdateCompletionSource();
        UpdateKnownFunctions();
    }

    /// <summary>
    /// Remove Documentation of the methods and properties
    /// </summary>
    /// <param name="documentation"> A documentation provider that will add the method/property as insight suggestions.</param>
    public void RemoveIntellisenseDocumentation(IDocumentationProvider documentation)
    {
        documentationProvider.Remove(documentation);
        intellisenseHandler.UpdateCompletionSource();
        UpdateKnownFunctions();
    }

    public void RaisePropertyChanged(string property)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
    }

    public void RefreshScriptIntellisenseCache()
    {
        // Does nothing while no CodeInfoProvider is set.
        intellisenseHandler.CodeInfoProvider?.UpdateLocalMembers();
    }

    private void OnEditorPreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        // Equality with the whole modifier set means only Ctrl on its own zooms; Ctrl+Shift
        // scrolls normally. Marking the event handled suppresses the scroll, so OnEditorMouseWheel
        // is not raised while zooming.
        if (Keyboard.Modifiers == ModifierKeys.Control)
        {
            UpdateFontSize(e.Delta > 0);
            e.Handled = true;
        }
    }

    private void ParentWindow_Closed(object sender, EventArgs e)
    {
        intellisenseHandler.Close();
    }

    private void ParentWindow_Deactivated(object sender, EventArgs e)
    {
        intellisenseHandler.Close();
    }

    private void ParentWindow_StateChanged(object sender, EventArgs e)
    {
        // Closes the popup so it does not stay on screen over a minimized window.
        if (((Window) sender).WindowState == WindowState.Minimized)
        {
            intellisenseHandler.Close();
        }
    }

    private void PreviewExecutedHandler(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
    {
        // Only RoutedCommands named Undo or Redo are intercepted, compared case-insensitively. All
        // other commands pass through untouched.
        if (executedRoutedEventArgs.Command is RoutedCommand routedCommand)
        {
            if (string.Equals(routedCommand.Name, "Undo", StringComparison.OrdinalIgnoreCase))
            {
                ExecuteUndo();
                executedRoutedEventArgs.Handled = true;
            }
            else
            {
                if (string.Equals(routedCommand.Name, "Redo", StringComparison.OrdinalIgnoreCase))
                {
                    ExecuteRedo();
                    executedRoutedEventArgs.Handled = true;
                }
            }
        }
    }

    private void OnEditorLostFocus(object sender, RoutedEventArgs e)
    {
        // Unlike the other handlers, this one tolerates a null intellisense handler.
        intellisenseHandler?.Close();
    }

    private void OnEditorLoaded(object sender, RoutedEventArgs e)
    {
        realTimeTimer.Start();

        // The selection renderer and search panel are added in a deferred call, after the load
        // pass. The renderer is added once; the panel uninstalls itself on unload, so each load
        // installs a new one.
        LayoutHelper.BeginInvokeOnApplicationThread(() =>
        {
            // The renderer survives unload, so it is added only the first time. The search panel
            // uninstalls itself on unload and is therefore installed again on every load.
            if (!isRendererInstalled)
            {
                isRendererInstalled = true;
                TextArea.TextView.BackgroundRenderers.Add(new SelectionRenderer(TextArea, null));
            }
            SearchAndReplacePanel.Install(this);
        });

        // The nearest ancestor Window is stored in parentWindow so that Unloaded can detach the
        // same three handlers.
        var parent = Telerik.Windows.Controls.ParentOfTypeExtensions.ParentOfType<Window>(this);
        if (parent != null)
        {
            parentWindow = parent;
            parent.StateChanged += ParentWindow_StateChanged;
            parent.Deactivated += ParentWindow_Deactivated;
            parent.Closed += ParentWindow_Closed;
        }
    }

    private void OnEditorUnloaded(object sender, RoutedEventArgs e)
    {
        intellisenseHandler.Close();
        realTimeTimer.Stop();
        // parentWindow is null when no ancestor Window was found on load, and in that case there
        // is nothing to detach.
        if (parentWindow != null)
        {
            parentWindow.StateChanged -= ParentWindow_StateChanged;
            parentWindow.Deactivated -= ParentWindow_Deactivated;
            parentWindow.Closed -= ParentWindow_Closed;
            parentWindow = null;
        }
    }

    private void OnEditorMouseHoverStopped(object sender, MouseEventArgs e)
    {
        intellisenseHandler.HandleMouseHoverStopped(e);
    }

    private void OnEditorMouseWheel(object sender, MouseWheelEventArgs e)
    {
        // A positive delta raises MouseScrollingDown. A zero or negative delta raises
        // MouseScrollingUp.
        if (e.Delta > 0)
        {
            MouseScrollingDown?.Invoke(this, e);
        }

        else
        {
            MouseScrollingUp?.Invoke(this, e);
        }
    }

    private void OnEditorMouseHover(object sender, MouseEventArgs e)
    {
        intellisenseHandler.HandleMouseHover(e);
    }

    private void OnTextAreaKeyUp(object sender, KeyEventArgs e)
    {
        if (CanShowIntellisense())
        {
            intellisenseHandler.HandleNavigationKeys(e);
        }
    }

    private void OnTextAreaTextEntered(object sender, TextCompositionEventArgs e)
    {
        if (CanShowIntellisense())
        {
            intellisenseHandler.ProcessTextEntered(sender, e);
        }
    }

    private void OnTextAreaTextEntering(object sender, TextCompositionEventArgs e)
    {
        if (CanShowIntellisense())
        {
            intellisenseHandler.ProcessTextEntering(sender, e);
        }
    }

    private static void OnIsIntellisenseEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var newValue = (bool) e.NewValue;
        var control = (CodeTextEditor) d;
        // Enabling needs no action; only disabling closes an open popup.
        if (!newValue)
        {
            control.intellisenseHandler.Close();
        }
    }

    private void SetupContextMenu()
    {
        ContextMenu = new ContextMenu();
        // The standard application commands route through PreviewExecutedHandler, so Undo and Redo
        // here also set the IsExecuting flags.
        ContextMenu.Items.Add(new MenuItem() { Header = "Undo", Command = ApplicationCommands.Undo });
        ContextMenu.Items.Add(new MenuItem() { Header = "Redo", Command = ApplicationCommands.Redo });
        ContextMenu.Items.Add(new Separator());
        ContextMenu.Items.Add(new MenuItem() { Header = "Cut", Command = ApplicationCommands.Cut });
        ContextMenu.Items.Add(new MenuItem() { Header = "Copy", Command = ApplicationCommands.Copy });
        ContextMenu.Items.Add(new MenuItem() { Header = "Paste", Command = ApplicationCommands.Paste });
        ContextMenu.Items.Add(new Separator());
        ContextMenu.Items.Add(new MenuItem() { Header = "Reformat", Command = CodeTextEditorCommands.ReformatCommand });
        ContextMenu.Items.Add(new MenuItem() { Header = "Comment/Uncomment", Command = CodeTextEditorCommands.CommentSelectionCommand });
    }

    private void UpdateFoldings()
    {
        // The strategy compares the current document against the existing folds in the manager and
        // updates them.
        customFoldingStrategy.UpdateFoldings(foldingManager, Document);
    }

    private void ExecuteUndo()
    {
        try
        {
            // The flag is set before the CanUndo check and cleared in finally, so it resets even
            // if Undo throws. Code reacting to document changes during the undo sees it as true.
            IsExecutingUndo = true;
            if (CanUndo)
            {
                Document.UndoStack.Undo();
            }
        }

        finally
        {
            IsExecutingUndo = false;
        }
    }

    private void ExecuteRedo()
    {
        try
        {
            // Mirrors ExecuteUndo: the flag is true only while the redo runs and is cleared even
            // on an exception.
            IsExecutingRedo = true;
            if (CanRedo)
            {
                Document.UndoStack.Redo();
            }
        }

        finally
        {
            IsExecutingRedo = false;
        }
    }

    private void UpdateKnownFunctions()
    {
        // The provider is replaced wholesale, and ToList takes a snapshot of the members. Members
        // added to the merged provider later are seen only after the next rebuild.
        intellisenseHandler.CodeInfoProvider = new JavaScriptCodeInfoProvider(
            Document,
            this,
            documentationProvider.GetMembersDocumentation().ToList(),
            localVariablesDocumentation);
    }

    private bool CanShowIntellisense()
    {
        // Read-only documents still forward hovers, but they get no completion from typing or
        // navigation keys.
        return !IsReadOnly && IsIntellisenseEnabled;
    }

    private void SubscribeEvents()
    {
        // Text input events come from the TextArea, while hover, preview wheel, focus and lifetime
        // events come from the editor itself.
        TextArea.TextEntering += OnTextAreaTextEntering;
        TextArea.TextEntered += OnTextAreaTextEntered;
        TextArea.KeyUp += OnTextAreaKeyUp;
        MouseHover += OnEditorMouseHover;
        PreviewMouseWheel += OnEditorPreviewMouseWheel;
        TextArea.MouseWheel += OnEditorMouseWheel;
        MouseHoverStopped += OnEditorMouseHoverStopped;
        // Loaded and Unloaded work as a pair: the timer and the parent window hooks are started in
        // one and undone in the other.
        Unloaded += OnEditorUnloaded;
        Loaded += OnEditorLoaded;
        LostFocus += OnEditorLostFocus;
    }
}
