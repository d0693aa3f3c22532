namespace Panels
{
    using System;
    using System.Linq;
    using EditorSupport;
    using FluentValidation;
    using FluentValidation.Results;
    using EditorServices;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
    using MeldaZa.CoreAssets.GUI.Framework.Services;
    using MeldaZa.Products.Wall.Viewports;
    using MeldaZa.Products.Wall.Viewports.API;
    using WallInfrastructure;

    internal abstract class ViewModel2<T> : NotifyPropertyChangedObjectWithValidation
        where T : class, IPanelView
    {
        private readonly Lazy<T> viewFactory;

        private bool enableBindingValidationErrorsHandling;

        /// <summary>
        /// Holds the <see cref="IServiceContainer" /> that gives access to the application services.
        /// </summary>
        private readonly IServiceContainer services;

        protected ViewModel2(Lazy<T> viewFactory, IServiceContainer services)
        {
            this.viewFactory = viewFactory;
            this.services = services ?? throw new ArgumentNullException(nameof(services));
            // Binding validation errors are handled by default until a panel turns this off.
            this.enableBindingValidationErrorsHandling = true;
        }

        /// <summary>
        /// True once the view has been built, without forcing its creation.
        /// </summary>
        public bool IsViewCreated => this.viewFactory.IsValueCreated;

        /// <summary>
        /// Gets the instance of view associated with the current <see cref="ViewModel2{T}" />.
        /// </summary>
        /// <remarks>
        /// The view object is lazily instantiated on first access.
        /// </remarks>
        public T View
        {
            get
            {
                if (!this.viewFactory.IsValueCreated)
                {
                    // Reading Value here builds the view exactly once, so OnViewInitialized runs
                    // only on the first access that creates it; later reads skip straight to the
                    // return.
                    var view = this.viewFactory.Value;
                    this.OnViewInitialized(view);
                }

                return this.viewFactory.Value;
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when the value actually changes, so setting the same value
        /// twice notifies nothing.
        /// </summary>
        public bool EnableBindingValidationErrorsHandling
        {
            get => this.enableBindingValidationErrorsHandling;
            set
            {
                if (this.enableBindingValidationErrorsHandling != value)
                {
                    this.enableBindingValidationErrorsHandling = value;
                    this.RaisePropertyChanged(nameof(EnableBindingValidationErrorsHandling));
                }
            }
        }

        /// <summary>
        /// Provides access to all the services available in the application.
        /// </summary>
        public IServiceContainer Services => this.services;

        /// <summary>
        /// Provides access to the dialog service. This is basically a shortcut for <see cref="Services"/>.<see cref="IServiceContainer.DialogService" /> member.
        /// </summary>
        protected IDialogService DialogService => this.Services.DialogService;

        /// <summary>
        /// Provides access to the file system service. This is basically a shortcut for <see cref="Services"/>.<see cref="IServiceContainer.FileSystemService" /> member.
        /// </summary>
        protected MeldaZa.CoreAssets.GUI.Framework.IO.IFileSystemService FileSystem => this.Services.FileSystemService;

        /// <summary>
        /// Provides access to the logger service. This is basically a shortcut for <see cref="Services"/>.<see cref="IServiceContainer.Logger" /> member.
        /// </summary>
        protected MeldaZa.CoreAssets.Logger.ILogger Logger => this.Services.Logger;

        /// <summary>
        /// Provides access to the undo/redo manager. This is basically a shortcut for <see cref="Services"/>.<see cref="IServiceContainer.UndoManager" /> member.
        /// </summary>
        protected MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API.IUndoManager UndoManager => this.Services.UndoManager;

        /// <summary>
        /// Provides access to the project context. This is basically a shortcut for <see cref="Services"/>.<see cref="IServiceContainer.ProjectContext" /> member.
        /// </summary>
        public IWallProjectContext Project => this.Services.ProjectContext;

        public override bool HasErrors => base.HasErrors;

        /// <summary>
        /// Forces the view construction.
        /// </summary>
        public void EnsureViewCreated()
        {
            // Reading View is what forces creation and binding; the null check exists only so the
            // property read is not discarded.
            if (this.View is null)
            {
                System.Console.WriteLine("Never happens. Just to initialize the view.");
            }
        }

        /// <summary>
        /// Hook for derived panels; it is empty here.
        /// </summary>
        protected virtual void OnViewReady()
        {
        }

        protected void ResetActiveEditorActionMode()
        {
            var activeViewport = this.Services.Viewports.ActiveEditor;
            // The editor is cast to the Eyeshot Workspace to read ActionMode, so ResetActionMode
            // is called only while a tool such as a selection or zoom mode is active.
            if (activeViewport != null && ((devDept.Eyeshot.Workspace)activeViewport.Editor).ActionMode != devDept.Eyeshot.actionType.None)
            {
                activeViewport.Editor.ResetActionMode();
            }
        }

        protected void SetActiveViewportRegularDisplay()
        {
            if (this.Services.Viewports.ActiveEditor != null)
            {
                // Switches the active viewport back to regular display; nothing happens when no
                // editor is active.
                this.Services.Viewports.ActiveEditor.Host.DisplayMode = ViewportDisplayMode.Regular;
            }
        }

        protected virtual void OnViewInitialized(T view)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }

            // DataContext is set before the validation event is wired, so bindings resolve against
            // this view model by the time errors can be raised.
            view.DataContext = this;
            ((VisualTree.IDockLayoutHost)view).BindingValidationOccurred += this.View_BindingValidationOccurred;
        }

        protected bool ValidateProperty<TModel>(IValidator<TModel> validator, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // The double cast lets a derived view model pass a validator for its own type; if
            // TModel is not this instance's type, the cast throws InvalidCastException.
            var validationResult = validator.Validate((TModel)(object)this);

            // Only the first failure whose PropertyName matches is reported, so one property shows
            // one message even when several rules fail.
            var firstFailure = validationResult.Errors.FirstOrDefault(failure => failure.PropertyName == propertyName);
            if (firstFailure != null)
            {
                this.AddError(propertyName, firstFailure.ErrorMessage);
                return false;
            }

            // A passing property has its error removed unconditionally, which clears a message
            // left by an earlier failed check.
            this.RemoveError(propertyName);
            return true;
        }

        protected bool ValidateProperty(MeldaZa.Products.Wall.Model.Validation.Core.IValidatable rule, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            var validationResult = rule.Validate(this);
            var firstFailure = validationResult.Errors.FirstOrDefault(failure => string.Equals(failure.PropertyName, propertyName));
            if (firstFailure != null)
            {
                this.AddError(propertyName, firstFailure.ErrorMessage);
                return false;
            }

            // Unlike the FluentValidation overload, RemoveError is called only when the property
            // currently has an error.
            if (this.CheckIfPropertyHasErrors(propertyName))
            {
                this.RemoveError(propertyName);
            }

            return true;
        }

        private void View_BindingValidationOccurred(object sender, System.Windows.Controls.ValidationErrorEventArgs e)
        {
            // When handling is turned off, binding conversion errors from the view are ignored and
            // never reach HandleBindingValidationError.
            if (this.EnableBindingValidationErrorsHandling)
            {
                this.HandleBindingValidationError(e);
            }
        }
    }
}
