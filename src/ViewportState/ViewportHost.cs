/*
 * Wraps one viewport in a docked Telerik pane. Create builds a non-focusable pane without
 * animation. Attach places that pane in a pane group inside a split container. SetContent stacks
 * the viewport control and an overlay view from the factory in a grid inside a border, and the
 * border becomes the pane content. The border takes the active brush while the pane is active and
 * is transparent otherwise. DisplayMode switches between showing the control and showing the
 * overlay, but it only has a visible effect once SetContent has created the overlay. After that
 * point, CopyFrom can mirror another host's mode and overlay state.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls;
using System.Windows.Controls;
using Telerik.Windows.Controls.Docking;
using MeldaZa.Products.Wall.Viewports;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using Telerik.Windows.Controls.Animation;

namespace ViewportState
{
    internal sealed class ViewportHost : NotifyPropertyChangedObjectBase
    {
        #region Private Fields
        private readonly IOverlayFactory overlayFactory;
        private readonly System.Windows.Controls.Border border = new System.Windows.Controls.Border();
        private readonly Grid grid = new Grid();
        private System.Windows.FrameworkElement element;
        private ViewportDisplayMode displayMode;
        private IOverlayPresenter overlay;
        /// <summary>
        /// The only colour the border uses besides transparent, applied while the pane is active.
        /// </summary>
        private readonly SolidColorBrush activeBorderBrush = new SolidColorBrush( Color.FromArgb( 255, 25, 135, 209 ) );
        private RadPaneGroup paneGroup;
        private readonly RadPane pane;
        private RadSplitContainer container;

        #endregion //Private Fields
        #region Constructors
        /// <summary>
        /// Private so that instances come from Create, which configures the pane before passing it
        /// in.
        /// </summary>
        private ViewportHost( RadPane pane, IOverlayFactory overlayFactory )
        {
            this.overlayFactory = overlayFactory;
            this.pane = pane ?? throw new System.ArgumentNullException( "pane" );

            Pane.CanDockInDocumentHost = false;
            Pane.CanFloat = true;
            Pane.CanUserPin = false;

            // Removing before adding guarantees at most one subscription of each handler.
            Pane.Activated -= OnPaneActivated;
            Pane.Activated += OnPaneActivated;
            Pane.Deactivated -= OnPaneDeactivated;
            Pane.Deactivated += OnPaneDeactivated;

            // Left, right and bottom edges only, with zero thickness on top.
            border.BorderThickness = new Thickness( 1, 0, 1, 1 );
            border.BorderBrush = Brushes.Transparent;
            border.Background = Brushes.White;
            border.Child = grid;
        }
        #endregion Constructors
        #region Public Properties

        public IOverlayPresenter Overlay { get => overlay; private set => overlay = value; }
        public RadPaneGroup PaneGroup { get => paneGroup; private set => paneGroup = value; }
        public RadPane Pane => pane;
        public RadSplitContainer Container { get => container; private set => container = value; }

        public ViewportDisplayMode DisplayMode
        {
            get => displayMode;
            set 
            {
                // Before SetContent, with Overlay or element still null, the new mode is only
                // stored: nothing is applied and no notification is raised. Assigning that same
                // mode again later is then ignored by this check, so RefreshOverlay must be called
                // to apply it.
                if ( displayMode != value )
                {
                    displayMode = value;
                    
                    if ( Overlay != null && element != null )
                    {
                        ApplyDisplayMode();
                        RaisePropertyChanged("DisplayMode");
                    }
                }

            }
        }
        public string Header
        {
            // Returns null when the header is not a string.
            get => Pane.Header as string;
            set
            {
                if ( Pane.Header as string != value )
                {
                    if ( Pane.Header != null )
                    {
                        Pane.Header = value;
                    }
                    else
                    {
                        // Set header through the dispatcher since it is not set yet. Seems to be a bug in Telerik controls.
                        LayoutHelper.BeginInvokeOnApplicationThread( () => Pane.Header = value );
                    }
                }
                // Title is updated immediately, even when the header write above was deferred
                // through the dispatcher.
                if ( Pane.Title as string != value )
                {
                    Pane.Title = value;
                }

            }
        }
        #endregion Public Properties
        #region Public Methods

        public void CopyFrom( ViewportHost source )
        {
            // Both hosts must have had SetContent called, since Overlay is dereferenced on each.
            // DisplayMode is copied first, so the overlay visibility copied next overrides
            // whatever ApplyDisplayMode just set.
            DisplayMode = source.DisplayMode;
            Overlay.Visibility = source.Overlay.Visibility;
            Overlay.ButtonText = source.Overlay.ButtonText;
            Overlay.ButtonVisibility = source.Overlay.ButtonVisibility;
            Overlay.Message = source.Overlay.Message;
        }
        public void ApplyDisplayMode()
        {
            // Hidden keeps the element's layout space while the overlay shows. Regular instead
            // collapses the overlay so it takes no space, and both branches assume SetContent has
            // already run.
            switch ( DisplayMode )
            {
                case ViewportDisplayMode.Overlay:
                    element.Visibility = Visibility.Hidden;
                    Overlay.Visibility = Visibility.Visible;
                    break;
                case ViewportDisplayMode.Regular:
                    Overlay.Visibility = Visibility.Collapsed;
                    element.Visibility = Visibility.Visible;
                    break;
                // Any other enum value throws ArgumentOutOfRangeException.
                default: throw new System.ArgumentOutOfRangeException("DisplayMode", DisplayMode, null);
            }
        }
        /// <summary>
        /// Re-applies the display mode after the overlay's texts changed; before SetContent it
        /// does nothing, like the DisplayMode setter.
        /// </summary>
        public void RefreshOverlay()
        {
            if ( Overlay != null && element != null )
            {
                ApplyDisplayMode();
            }
        }
        /// <summary>
        /// Handlers are only attached in the constructor, so after this call border highlighting
        /// stops for the rest of this host's life.
        /// </summary>
        public void DetachPaneEvents()
        {
            Pane.Activated -= OnPaneActivated;
            Pane.Deactivated -= OnPaneDeactivated;
        }
        internal static ViewportHost Create( IOverlayFactory overlayHost, string header )
        {
            RadPane pane = new RadPane
            {
                Header = header,
                Title = header,

                // Needed to disable keyboard shortcuts, like CTRL+Y.
                Focusable = false
            };

            // Needed to disable a weird double-click animation.
            AnimationManager.SetIsAnimationEnabled(pane, false);

            return new ViewportHost(pane, overlayHost);
        }
        /// <summary>
        /// Both arguments are required; setup then adds the group to the container and the pane to
        /// the group.
        /// </summary>
        public void Attach( RadSplitContainer container, RadPaneGroup paneGroup, System.Windows.Controls.Orientation orientation )
        {
            PaneGroup = paneGroup ?? throw new System.ArgumentNullException( "paneGroup" );
            Container = container ?? throw new System.ArgumentNullException( "container" );

            SetupDockingContainer(orientation);
        }
        public void SetContent( object control )
        {
            // The explicit cast throws InvalidCastException for a non-null control that is not a
            // FrameworkElement.
            System.Windows.FrameworkElement _app = ( System.Windows.FrameworkElement )control;

            // Once the border is the pane content, later calls do nothing, so the first control
            // and its overlay are never replaced.
            if ( Pane.Content != border )
            {
                grid.Children.Add( _app );

                Overlay = overlayFactory.CreatePresenter();

                element = _app;

                // Added after the control, so in the shared grid cell the overlay view draws above
                // it.
                grid.Children.Add( ( UIElement )Overlay.View );

                // Set last; this assignment is what the guard above checks on later calls.
                Pane.Content = border;
            }
        }
        #endregion //Public Methods
        #region Private Methods

        private void OnPaneDeactivated(object sender, EventArgs e)
        {
            border.BorderBrush = Brushes.Transparent;
        }
        private void OnPaneActivated(object sender, EventArgs e)
        {
            border.BorderBrush = activeBorderBrush;
        }
        private void SetupDockingContainer(System.Windows.Controls.Orientation orientation)
        {
            RadSplitContainer sc = Container;

            // Needed to disable a weird double-click animation.
            Telerik.Windows.Controls.Animation.AnimationManager.SetIsAnimationEnabled(sc, false);
            // The group goes into the container before the pane goes into the group.
            sc.Items.Add(PaneGroup);
            sc.Focusable = false;
            sc.Orientation = orientation;

            // See https://docs.telerik.com/devtools/wpf/controls/radsplitcontainer/splitcontainer/splitcontainer-overview
            sc.InitialPosition = DockState.DockedLeft;

            // Needed to disable a weird double-click animation.
            Telerik.Windows.Controls.Animation.AnimationManager.SetIsAnimationEnabled(PaneGroup, false);

            PaneGroup.Items.Add(Pane);
            PaneGroup.Focusable = false;
        }

        #endregion //Private Methods
    }
}
