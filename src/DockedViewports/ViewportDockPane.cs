/*
 * Hosts a viewport inside a Telerik RadPane. Create builds the pane with animation and focus
 * turned off. SetContent puts the supplied view and a factory-made overlay presenter into one grid
 * cell, inside a border that becomes the pane content. AttachToContainer nests the pane in a pane
 * group inside a split container. DisplayMode then shows either the view or the overlay, pane
 * activation recolors the border, and DetachPaneEvents removes the activation handlers.
 */
namespace DockedViewports
{
  public sealed class ViewportDockPane : MeldaZa.CoreAssets.GUI.DesktopControls.Data.NotifyPropertyChangedObjectBase
  {
    /// <summary>
    /// Supplies the overlay presenter that SetContent creates.
    /// </summary>
    private readonly ViewportState.IOverlayFactory overlayFactory;
    /// <summary>
    /// Content element set by SetContent; while it is null, DisplayMode changes are stored but not
    /// applied.
    /// </summary>
    private System.Windows.FrameworkElement view;
    private MeldaZa.Products.Wall.Viewports.ViewportDisplayMode displayMode;
    private ViewportState.IOverlayPresenter overlay;
    /// <summary>
    /// PaneGroup and Container stay null until AttachToContainer runs.
    /// </summary>
    private Telerik.Windows.Controls.RadPaneGroup paneGroup;
    private readonly Telerik.Windows.Controls.RadPane pane;
    private Telerik.Windows.Controls.RadSplitContainer container;
    /// <summary>
    /// Becomes the pane content; its brush is the only visual cue that the pane is active.
    /// </summary>
    private readonly System.Windows.Controls.Border border;
    /// <summary>
    /// With no rows or columns defined, the view and the overlay share the single cell, so the
    /// overlay draws over the view.
    /// </summary>
    private readonly System.Windows.Controls.Grid grid;
    private readonly System.Windows.Media.SolidColorBrush activeBrush;
    /// <summary>
    /// Private, so panes come from Create, which prepares the RadPane first.
    /// </summary>
    private ViewportDockPane(Telerik.Windows.Controls.RadPane pane, ViewportState.IOverlayFactory overlayFactory)
    {
      border = new System.Windows.Controls.Border();
      grid = new System.Windows.Controls.Grid();
      activeBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 25, 135, 209));
      this.overlayFactory = overlayFactory;
      this.pane = pane ?? throw new System.ArgumentNullException("pane");
      // The pane may float, but it cannot go into the document host and cannot be pinned.
      Pane.CanDockInDocumentHost = false;
      Pane.CanFloat = true;
      Pane.CanUserPin = false;
      // Removing before adding keeps this instance's handler attached exactly once.
      Pane.Activated -= new System.EventHandler<System.EventArgs>(OnPaneActivated);
      Pane.Activated += new System.EventHandler<System.EventArgs>(OnPaneActivated);
      Pane.Deactivated -= new System.EventHandler<System.EventArgs>(OnPaneDeactivated);
      Pane.Deactivated += new System.EventHandler<System.EventArgs>(OnPaneDeactivated);
      // Only the left, right and bottom edges are drawn, one unit thick, with no top edge.
      border.BorderThickness = new System.Windows.Thickness(1.0, 0.0, 1.0, 1.0);
      border.BorderBrush = System.Windows.Media.Brushes.Transparent;
      border.Background = System.Windows.Media.Brushes.White;
      border.Child = grid;
    }
    
    /// <summary>
    /// Both panes need SetContent called first, because Overlay is null before that. DisplayMode
    /// may apply its mode, and the following lines then overwrite the overlay visibility with the
    /// other pane's value.
    /// </summary>
    public void CopyFrom(DockedViewports.ViewportDockPane other)
    {
      DisplayMode = other.DisplayMode;
      Overlay.Visibility = other.Overlay.Visibility;
      Overlay.ButtonText = other.Overlay.ButtonText;
      Overlay.ButtonVisibility = other.Overlay.ButtonVisibility;
      Overlay.Message = other.Overlay.Message;
    }
    
    /// <summary>
    /// Null until SetContent creates it through the factory.
    /// </summary>
    internal ViewportState.IOverlayPresenter Overlay
    {
      get
      {
        return overlay;
      }
      private set
      {
        overlay = value;
      }
    }
    
    public Telerik.Windows.Controls.RadPaneGroup PaneGroup
    {
      get
      {
        return paneGroup;
      }
      private set
      {
        paneGroup = value;
      }
    }
    
    public Telerik.Windows.Controls.RadPane Pane
    {
      get
      {
        return pane;
      }
    }
    
    public Telerik.Windows.Controls.RadSplitContainer Container
    {
      get
      {
        return container;
      }
      private set
      {
        container = value;
      }
    }
    
    public MeldaZa.Products.Wall.Viewports.ViewportDisplayMode DisplayMode
    {
      get
      {
        return displayMode;
      }
      set
      {
        // Assigning the current value does nothing and raises no change notification.
        if (displayMode != value)
        {
          displayMode = value;
          // Before SetContent, the mode is only stored. SetContent does not apply it, so
          // ApplyDisplayMode must be called afterwards.
          if (Overlay != null && view != null)
          {
            ApplyDisplayMode();
            RaisePropertyChanged("DisplayMode");
          }
        }
      }
    }
    
    public string Header
    {
      get
      {
        // Returns null when the header is not a string.
        return Pane.Header as string;
      }
      set
      {
        // Captures this pane and the new text so the header can be applied later on the
        // application thread.
        HeaderClosure closure = new HeaderClosure();
        closure.Owner = this;
        closure.HeaderText = value;
        if (Pane.Header as string != closure.HeaderText)
        {
          // An existing header is replaced at once. A null header is set through a queued call on
          // the application thread instead.
          if (Pane.Header != null)
          {
            Pane.Header = closure.HeaderText;
          }
          else
          {
            MeldaZa.CoreAssets.GUI.DesktopControls.Basic.LayoutHelper.BeginInvokeOnApplicationThread(new System.Action(closure.ApplyHeader));
          }
        }
        // The title is updated immediately in both cases.
        if (Pane.Title as string != closure.HeaderText)
        {
          Pane.Title = closure.HeaderText;
        }
      }
    }
    
    /// <summary>
    /// Only one of view and overlay is visible at a time; any mode other than Overlay or Regular
    /// throws.
    /// </summary>
    public void ApplyDisplayMode()
    {
      // Needs view and Overlay to be set. The DisplayMode setter checks this, but direct callers
      // must do so themselves.
      MeldaZa.Products.Wall.Viewports.ViewportDisplayMode mode = DisplayMode;
      switch (mode)
      {
        case MeldaZa.Products.Wall.Viewports.ViewportDisplayMode.Overlay:
          view.Visibility = System.Windows.Visibility.Collapsed;
          Overlay.Visibility = System.Windows.Visibility.Visible;
          return;
        case MeldaZa.Products.Wall.Viewports.ViewportDisplayMode.Regular:
          Overlay.Visibility = System.Windows.Visibility.Collapsed;
          view.Visibility = System.Windows.Visibility.Visible;
          return;
      }
      throw new System.ArgumentOutOfRangeException("DisplayMode", DisplayMode, null);
    }
    
    /// <summary>
    /// Removal works because the new delegates equal the attached ones, having the same target and
    /// method.
    /// </summary>
    public void DetachPaneEvents()
    {
      Pane.Activated -= new System.EventHandler<System.EventArgs>(OnPaneActivated);
      Pane.Deactivated -= new System.EventHandler<System.EventArgs>(OnPaneDeactivated);
    }
    
    /// <summary>
    /// The header fills both the pane's Header and its Title.
    /// </summary>
    internal static ViewportDockPane Create(ViewportState.IOverlayFactory overlayFactory, string header)
    {
      Telerik.Windows.Controls.RadPane newPane = new Telerik.Windows.Controls.RadPane()
      {
        Header = header,
        Title = header,
        Focusable = false
      };
      Telerik.Windows.Controls.Animation.AnimationManager.SetIsAnimationEnabled(newPane, false);
      return new DockedViewports.ViewportDockPane(newPane, overlayFactory);
    }
    
    public void AttachToContainer(Telerik.Windows.Controls.RadSplitContainer container, Telerik.Windows.Controls.RadPaneGroup paneGroup, System.Windows.Controls.Orientation orientation)
    {
      // PaneGroup is assigned before the container is checked, so a null container throws with
      // PaneGroup already set.
      PaneGroup = paneGroup ?? throw new System.ArgumentNullException("paneGroup");
      Container = container ?? throw new System.ArgumentNullException("container");
      SetupContainer(orientation);
    }
    
    /// <summary>
    /// Runs only while the border is not yet the pane content, so any later call is ignored. The
    /// content must be a FrameworkElement or the cast throws.
    /// </summary>
    public void SetContent(object content)
    {
      if (Pane.Content != (object)this.border)
      {
        // The content is added before the overlay, so the overlay sits above it in the grid's
        // drawing order.
        grid.Children.Add((System.Windows.FrameworkElement)content);
        Overlay = overlayFactory.CreatePresenter();
        view = (System.Windows.FrameworkElement)content;
        grid.Children.Add((System.Windows.UIElement)(object)Overlay.View);
        Pane.Content = border;
      }
    }
    
    private void OnPaneDeactivated(object sender, System.EventArgs e)
    {
      border.BorderBrush = System.Windows.Media.Brushes.Transparent;
    }
    
    private void OnPaneActivated(object sender, System.EventArgs e)
    {
      border.BorderBrush = activeBrush;
    }
    
    /// <summary>
    /// The group is added to the container, and the pane is then added to the group, with animation
    /// and focus off on both.
    /// </summary>
    private void SetupContainer(System.Windows.Controls.Orientation orientation)
    {
      Telerik.Windows.Controls.Animation.AnimationManager.SetIsAnimationEnabled(Container, false);
      Container.Items.Add(PaneGroup);
      Container.Focusable = false;
      Container.Orientation = orientation;
      Container.InitialPosition = Telerik.Windows.Controls.Docking.DockState.DockedLeft;
      Telerik.Windows.Controls.Animation.AnimationManager.SetIsAnimationEnabled(PaneGroup, false);
      PaneGroup.Items.Add(Pane);
      PaneGroup.Focusable = false;
    }
    
    /// <summary>
    /// Holds the owner and the text for the deferred header update queued by the Header setter.
    /// </summary>
    private sealed class HeaderClosure
    {
      public ViewportDockPane Owner;
      public string HeaderText;
      public HeaderClosure()
      {
      }
      internal void ApplyHeader()
      {
        // Sets the text captured when the setter ran, at the time the queued call executes.
        this.Owner.Pane.Header = HeaderText;
      }
    }
  }
}
