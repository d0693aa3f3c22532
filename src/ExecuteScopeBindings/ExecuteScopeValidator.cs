/*
 * Validates the Execute panel view model by building a new solver-options validator on every call.
 * The validator gets a report context made from the current project model, so each check runs
 * against the model as it is at that moment.
 */
using EditorSupport;
using FluentValidation;
using MeldaZa.Products.Wall.Editor.Execute;

namespace ExecuteScopeBindings
{
	internal sealed class ExecuteScopeValidator : MeldaZa.Products.Wall.Model.Validation.Core.ScopeValidatorBase<ExecuteEditorScopePanelViewModel>
	{
		private readonly IWallProjectContext projectContext;

		public ExecuteScopeValidator(IWallProjectContext projectContext) => this.projectContext = projectContext;

		public override FluentValidation.Results.ValidationResult Validate(ExecuteEditorScopePanelViewModel viewModel)
		{
			var validator = new ExecuteSolverOptionsValidator(projectContext.Model.CreateReportContext());
			return validator.Validate(viewModel);
		}

		/// <summary>
		/// The clone shares the same project context and carries no other state.
		/// </summary>
		public override MeldaZa.Products.Wall.Model.Validation.Core.IValidatable Clone()
		{
			return new ExecuteScopeValidator(this.projectContext);
		}
	}
}
