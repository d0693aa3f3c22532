/*
 * Rebuilds a load combination collection from the model's load cases. GenerateLoadCombinations
 * copies the load cases and passes them to HandleNotPermittedSituations, which may reject them or
 * ask the user to confirm through dialogs. If that check passes, it asks
 * LoadCombinationsCalculator for either ultimate or service combinations under the model's design
 * code and replaces the collection's contents with the result. Any exception is reported through
 * the error handler and turns into false; true is returned only after the collection has been
 * replaced.
 */
namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    using System;
    using System.Linq;
    using System.Windows;
    using MeldaZa.CoreAssets.AppManager.Wall.Core;
    using MeldaZa.CoreAssets.AppManager.Wall.Services.LoadCombination;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
    using MeldaZa.CoreAssets.GUI.Framework.Collections;
    using MeldaZa.CoreAssets.GUI.Framework.Tools;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using MeldaZa.CoreAssets.Localizer;
    using MeldaZa.Products.Wall.Model.Entities.Definitions;

    internal sealed class LoadCombinationsHelper
    {
        private readonly IDefinitionsContext definitionsContext;

        public LoadCombinationsHelper(EditorServices.IServiceContainer services, IDefinitionsContext definitionsContext)
        {
            this.Services = services;
            this.definitionsContext = definitionsContext;
        }

        public EditorServices.IServiceContainer Services { get; }

        public bool GenerateLoadCombinations(
            CustomObservableCollection<LoadCombinationDefinitionModel> loadCombinations, bool includeConcreteFactors)
        {
            try
            {
                // Each stored load case is wrapped in a LoadCaseDefinition, and that same list
                // serves both the checks and the generator.
                var loadCases = this.definitionsContext.Model.LoadCaseDefinitions
                    .Select(v => new LoadCaseDefinition(v)).ToList();

                // A false result means the user was told why or chose to cancel, and in both cases
                // the passed collection is left untouched.
                if (this.HandleNotPermittedSituations(loadCombinations, loadCases) == false)
                {
                    return false;
                }

                var generator = new LoadCombinationsCalculator();
                // includeConcreteFactors true selects ultimate combinations, false selects service
                // combinations, both for the model's design code.
                var combinations = includeConcreteFactors
                                       ? generator.CreateUltimateCombinations(
                                           loadCases, this.definitionsContext.Model.ModelInfo.DesignCode)
                                       : generator.CreateServiceCombinations(
                                           loadCases, this.definitionsContext.Model.ModelInfo.DesignCode);

                // Existing rows are replaced wholesale; if there were any, the user has already
                // confirmed this in HandleNotPermittedSituations.
                loadCombinations.Clear();
                loadCombinations.AddRange(
                    combinations.Select(v => new LoadCombinationDefinitionModel(v)));

                return true;
            }
            catch (Exception ex)
            {
                // The error is reported with a localized message and application info, and
                // execution then falls through to return false.
                this.Services.ErrorsHandler.HandleUnexpectedException(
                    Strings.StringCouldNotGenerateCombinations.Localize(), ex, this.Services.ApplicationInfo.AppInfo());
            }

            return false;
        }

        /// <summary>
        /// The checks run in a fixed order and the first failing one ends the method: all cases of
        /// type Others, then no Dead case, then confirmation. An empty load case list makes All
        /// return true, so it triggers the first message.
        /// </summary>
        private bool HandleNotPermittedSituations(
            CustomObservableCollection<LoadCombinationDefinitionModel> loadCombinations,
            System.Collections.Generic.List<LoadCaseDefinition> loadCases)
        {
            if (loadCases.All(v => v.LoadCaseType == LoadCaseType.Others))
            {
                var message = $@"{Strings.StringCannotUpdateLoadCombinations_COLON}{Environment.NewLine}{Environment.NewLine}{
                    Strings.StringCannotUpdateLoadCombinationsWhenTypeOfAllLoadCasesIsOthers.Localize()}";
                this.Services.DialogService.Show(
                    this.Services.WindowLocator.GetOwnerWindow(),
                    message,
                    WallGlobalInfo.ShortName,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand,
                    MessageBoxResult.OK,
                    MessageBoxOptions.None);

                return false;
            }

            // Reached only when at least one case is not Others; for example, a list holding only
            // Live and Wind cases is rejected here because no case is Dead.
            if (loadCases.All(v => v.LoadCaseType != LoadCaseType.Dead))
            {
                var message = $@"{Strings.StringCannotUpdateLoadCombinations_COLON}{Environment.NewLine}{Environment.NewLine}{
                    Strings.StringCannotUpdateLoadCombinationsWhenLoadCaseTypeDeadIsNotPresent.Localize()}";
                this.Services.DialogService.Show(
                    this.Services.WindowLocator.GetOwnerWindow(),
                    message,
                    WallGlobalInfo.ShortName,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand,
                    MessageBoxResult.OK,
                    MessageBoxOptions.None);

                return false;
            }

            // Confirmation is asked only when there are existing combinations to lose; an empty
            // collection proceeds without a prompt.
            if (loadCombinations.Any())
            {
                var confirmationMessage = Strings.StringAllExistingLoadCombinationsWillBeRemoved.Localize();
                // When any case is of type Others, a note is added saying that coefficients for
                // those cases must be entered by hand.
                if (loadCases.Any(v => v.LoadCaseType == LoadCaseType.Others))
                {
                    confirmationMessage += Environment.NewLine + Environment.NewLine +
                                           Strings.StringProgramDoesNotGenerateCombinationCoefficientsForLoadCaseTypeOthersTheseShallBeManuallyEntered.Localize();
                }

                // Any result other than OK, such as Cancel or closing the dialog, stops
                // generation.
                if (this.Services.DialogService.Show(
                        this.Services.WindowLocator.GetOwnerWindow(),
                        confirmationMessage,
                        WallGlobalInfo.ShortName,
                        MessageBoxButton.OKCancel,
                        MessageBoxImage.Exclamation,
                        MessageBoxResult.OK,
                        MessageBoxOptions.None) != MessageBoxResult.OK)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
