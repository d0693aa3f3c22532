/*
 * Applies the shared solver-options rules to the Execute panel view model, passing the validation
 * context straight to the base validator.
 */
namespace ExecuteScopeBindings
{
	internal sealed class ExecuteSolverOptionsValidator : MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions.SolverOptionsValidator<MeldaZa.Products.Wall.Editor.Execute.ExecuteEditorScopePanelViewModel>
	{
		public ExecuteSolverOptionsValidator(App.WallModelValidation.ValidationContext2 context)
			: base(context)
		{
		}
	}
}
