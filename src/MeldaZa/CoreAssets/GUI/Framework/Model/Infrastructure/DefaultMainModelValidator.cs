/*
 * Implements model validation with no constraints. Both validation methods report Ok, and only
 * node removal involves the user, through a confirmation dialog from the dialog service.
 */
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;

using System.Windows;

namespace MeldaZa.CoreAssets.GUI.Framework.Model.Infrastructure
{
    /// <summary>
    /// Default main model validator - no constraints on model
    /// </summary>
    public sealed class DefaultMainModelValidator : IMainModelValidator
    {
        #region Fields

        private readonly IDialogService dialogService;
        private readonly IApplicationInfoProvider applicationInfoProvider;

        #endregion Fields

        #region Constructors

        public DefaultMainModelValidator(IDialogService dialogService, IApplicationInfoProvider applicationInfoProvider)
        {
            this.dialogService = dialogService;
            this.applicationInfoProvider = applicationInfoProvider;
        }

        #endregion Constructors

        #region Interface Implementations

        #region IModelValidator

        public ModelValidationResult ValidateModel()
        {
            // Only Result is set, so Description and Instructions stay null and CanModelBeLoaded
            // keeps its default of false.
            return new ModelValidationResult() { Result = ValidationResult.Ok };
        }

        public bool CheckIfShapesRemovalWhenRemovingNodesIsAllowed()
        {
            // The first localized sentence gets a period and the second a question mark before the
            // two are joined into one prompt.
            var message = StringExtensions.AppendPeriod(Strings.StringDeletingTheseNodesWouldCreateInvalidShapesWhichWillBeRemoved, true) +
                          StringExtensions.AppendQuestionMark(Strings.StringDoYouWantToContinue);
            var dialogResult = this.dialogService.Show(message, MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.OK, MessageBoxOptions.None);

            // OK is the default button, and Cancel or any other result means the removal is
            // refused.
            return dialogResult == MessageBoxResult.OK;
        }

        public ModelValidationResult CheckModelConstraints()
        {
            return new ModelValidationResult() { Result = ValidationResult.Ok };
        }

        #endregion

        #endregion Interface Implementations
    }
}
