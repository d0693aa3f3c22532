/*
 * Builds and runs a numeric input prompt. PromptFactory.Create copies the settings from a
 * PromptOptions into a new PromptViewModel, whose window is wrapped in a Lazy so it is built on
 * first access. The view model runs every assigned value through the supplied FluentValidation
 * validator and keeps only values that pass. Callers invoke ShowPrompt, which clears Accepted and
 * shows the view owned by the main window. Accepted becomes true only when the close command is
 * given true while no validation errors remain.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FluentValidation;
using Panels;
using Gui.Input;
using PromptViews;
using EditorServices;
using MeldaZa.CoreAssets.Units.Formatters;
using MeldaZa.CoreAssets.Units.UnitSets;
using Telerik.Windows.Controls;
using WallInfrastructure;

namespace Prompts
{
    internal sealed class PromptFactory : CustomPromptFactory
    {
        private readonly IServiceContainer _services;

        public PromptFactory(IServiceContainer services)
        {
            _services = services ?? throw new ArgumentNullException(nameof(services));
        }

        /// <summary>
        /// Validator is assigned before InputValue in the initializer, so DefaultValue goes through
        /// validation; a rejected default leaves InputValue at 0 with an error recorded.
        /// PromptValueValidator must be non-null, because the InputValue setter calls it.
        /// </summary>
        public IPrompt Create(PromptOptions options)
        {
            // The title reaches the window only when the Lazy builds it.
            Lazy<IPromptView> customPrompt = new
                Lazy<IPromptView>(() => new
                    MeldaZa.Products.Wall.Views.Misc.CustomPrompt()
                {
                    Title = options.Title
                });
            PromptViewModel viewModel = new PromptViewModel(customPrompt, _services)
            {
                Icon = options.Icon,
                Message = options.Message,
                InputLabel = options.InputLabel,
                UnitSymbol = options.UnitSymbol,
                UnitFormatter = options.UnitFormatter,
                Validator = options.PromptValueValidator,
                InputValue = options.DefaultValue,
                OkButtonContent = options.OkButtonContent
            };
            return viewModel;
        }
    }

    /// <summary>
    /// Settings read once by Create; assigning them after Create does not change an existing
    /// prompt.
    /// </summary>
    internal sealed class PromptOptions
    {
        private string _title;
        private string _message;
        private Icon _icon;
        private string _inputLabel;
        /// <summary>
        /// Required: it is run on every InputValue assignment, including the default value.
        /// </summary>
        private AbstractValidator<double> _promptValueValidator;
        /// <summary>
        /// Stays 0 when unset and is still validated like any other value.
        /// </summary>
        private double _defaultValue;
        private string _okButtonContent;
        private IUnitSymbol _unitSymbol;
        private IUnitValueFormatter _unitFormatter;

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public Icon Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        public string InputLabel
        {
            get { return _inputLabel; }
            set { _inputLabel = value; }
        }

        public AbstractValidator<double> PromptValueValidator
        {
            get { return _promptValueValidator; }
            set { _promptValueValidator = value; }
        }

        public double DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        public string OkButtonContent
        {
            get { return _okButtonContent; }
            set { _okButtonContent = value; }
        }

        public IUnitSymbol UnitSymbol
        {
            get { return _unitSymbol; }
            set { _unitSymbol = value; }
        }

        public IUnitValueFormatter UnitFormatter
        {
            get { return _unitFormatter; }
            set { _unitFormatter = value; }
        }
    }

    internal sealed class PromptViewModel :
        ViewModel2<IPromptView>, INotifyPropertyChanged, IViewHost<IPromptView>, IPrompt
    {
        /// <summary>
        /// Holds the last value that passed validation; rejected values never reach this field.
        /// </summary>
        private double _inputValue;
        private Icon _icon;
        private string _message;
        private string _inputLabel;
        private IUnitSymbol _unitSymbol;
        private IUnitValueFormatter _unitFormatter;
        private AbstractValidator<double> _validator;
        private bool _accepted;
        private string _okButtonContent;

        public PromptViewModel(Lazy<IPromptView> customPrompt, IServiceContainer controllerContext)
            : base(customPrompt, controllerContext)
        {
            // The command parameter carries the accept flag as a boxed bool.
            CloseCommand = new DelegateCommand(CloseCommandAction);
        }

        public Icon Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public string InputLabel
        {
            get { return _inputLabel; }
            set { _inputLabel = value; }
        }

        public IUnitSymbol UnitSymbol
        {
            get { return _unitSymbol; }
            set { _unitSymbol = value; }
        }

        public IUnitValueFormatter UnitFormatter
        {
            get { return _unitFormatter; }
            set { _unitFormatter = value; }
        }

        public AbstractValidator<double> Validator
        {
            get { return _validator; }
            set { _validator = value; }
        }

        public ImageSource IconImage
        {
            get { return GetImageSource(Icon); }
        }

        public double InputValue
        {
            get { return _inputValue; }
            // Example: if the validator requires a value above 0 and -5 is assigned, the error is
            // recorded, no change notification is raised, and the getter still returns the
            // previous valid value.
            set
            {
                if (!CheckIsValid(value))
                    return;

                RaisePropertyChanging(nameof(InputValue));
                _inputValue = value;
                RaisePropertyChanged(nameof(InputValue));
            }
        }

        /// <summary>
        /// False after ShowPrompt; only CloseCommandAction sets it to true.
        /// </summary>
        public bool Accepted {
            get { return _accepted; }
            set { _accepted = value; }
        }

        public string OkButtonContent {
            get { return _okButtonContent; }
            set { _okButtonContent = value; }
        }

        #region Commands

        public DelegateCommand CloseCommand { get; }

        #endregion

        #region Commands Implementations

        private void CloseCommandAction(object state)
        {
            // A null or non-bool parameter throws here.
            bool accepted = (bool)state;

            if (!accepted)
            {
                View.CloseView();
                return;
            }

            // Accepting while errors are pending keeps the prompt open so the value can be
            // corrected; cancelling closes it regardless.
            if (HasErrors)
                return;

            Accepted = true;
            View.CloseView();
        }

        #endregion

        private bool CheckIsValid(double value)
        {
            // Clearing first means the error list reflects only the current value, and a valid
            // value leaves it empty.
            ClearErrors();

            var validationResult = Validator.Validate(value);

            if (validationResult.IsValid)
                return true;

            // Only the first failure is reported, even when several rules fail.
            var errorText = validationResult.Errors.First().ToString();

            AddError(nameof(InputValue), errorText);

            return false;
        }


        /// <summary>
        /// Closes without changing Accepted.
        /// </summary>
        public void Close()
        {
            View.CloseView();
        }

        /// <summary>
        /// Resetting Accepted keeps an earlier acceptance from carrying over when the same prompt
        /// is shown again. The refresh is needed because every setter except InputValue assigns its
        /// field without raising a notification.
        /// </summary>
        public void ShowPrompt()
        {
            Accepted = false;
            RefreshAllProperties();
            View.SetOwner(Services.WindowLocator.GetMainWindow());
            View.ShowView();
        }

        /// <summary>
        /// Converts the icon handle into a WPF bitmap of the whole image; a null icon yields no
        /// image.
        /// </summary>
        private ImageSource GetImageSource(Icon icon)
        {
            if (icon == null)
                return null;

            BitmapSource imageSource = Imaging.CreateBitmapSourceFromHIcon(
                                            icon.Handle,
                                            System.Windows.Int32Rect.Empty,
                                            BitmapSizeOptions.FromEmptyOptions());

            return imageSource;
        }
    }
}
