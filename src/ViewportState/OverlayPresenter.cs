/*
 * Backs a viewport overlay by holding its message, button caption and the visibility of the
 * overlay and of its button, raising a property-change notification only when a value really
 * changes. The single button command can always execute, and running it fires CommandExecuted with
 * this presenter as sender and empty arguments. A listener therefore learns only that the button
 * was pressed, so whoever needs to react must subscribe to CommandExecuted.
 */
using System;
using Telerik.Windows.Controls;
using System.ComponentModel;
using MeldaZa.Products.Wall.Viewports.API;
using System.Windows;
using Panels;
using WallInfrastructure;
using EditorServices;

namespace ViewportState
{
    internal sealed class OverlayPresenter : ViewModel2<IViewportOverlayView>, IViewHost<IViewportOverlayView>, INotifyPropertyChanged, IOverlayPresenter
    {
        #region Private Fields
        private string message;
        /// <summary>
        /// Starts collapsed, so the overlay stays hidden until a caller makes it visible.
        /// </summary>
        private Visibility visibility = Visibility.Collapsed;
        private Visibility buttonVisibility;
        private string buttonText;
        private EventHandler commandExecuted;
        private readonly DelegateCommand buttonCommand;
        #endregion //Private Fields
        #region Constructors
        public OverlayPresenter(Lazy<IViewportOverlayView> view, IServiceContainer viewport) : base(view, viewport)
        {
            // Built once here and exposed read-only, so bindings always see the same command
            // instance.
            buttonCommand = new DelegateCommand(ButtonCommand_Executed, ButtonCommand_CanExecute);
        }
        #endregion Constructors
        #region Public Properties
        /// <summary>
        /// Explicit accessors over a private delegate let OnCommandExecuted invoke the handlers
        /// directly.
        /// </summary>
        public event EventHandler CommandExecuted
        {
            add { commandExecuted += value; }
            remove { commandExecuted -= value; }
        }
        public Visibility ButtonVisibility
        {
            get => buttonVisibility;
            set
            {
                // Comparing first means that assigning the current value again raises no
                // notification.
                if (buttonVisibility != value)
                {
                    buttonVisibility = value;
                    RaisePropertyChanged("ButtonVisibility");
                }
            }
        }
        public Visibility Visibility
        {
            get => visibility;
            set
            {
                if (visibility != value)
                {
                    visibility = value;
                    RaisePropertyChanged("Visibility");
                }
            }
        }
        public string Message
        {
            get => message;
            set
            {
                // String inequality compares content, so null and an empty string count as
                // different and switching between them notifies.
                if (message != value)
                {
                    message = value;
                    RaisePropertyChanged("Message");
                }
            }
        }
        public string ButtonText
        {
            get => buttonText;
            set
            {
                if (buttonText != value)
                {
                    buttonText = value;
                    RaisePropertyChanged("ButtonText");
                }
            }
        }
        public DelegateCommand ButtonCommand => buttonCommand;
        #endregion Public Properties
        #region Protected Methods
        protected void OnCommandExecuted()
        {
            // The null-conditional invoke makes this a no-op when nobody has subscribed.
            commandExecuted?.Invoke(this, EventArgs.Empty);
        }
        #endregion //Protected Methods
        #region Private Methods
        private bool ButtonCommand_CanExecute(object args)
        {
            // The command never disables the button; only ButtonVisibility hides it.
            return true;
        }
        private void ButtonCommand_Executed(object args)
        {
            OnCommandExecuted();
        }
        #endregion //Private Methods
    }

}
