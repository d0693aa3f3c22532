/*
 * Holds the editable uniform line load values (eccentricity plus Wx, Wy and Wz) for the selected
 * linear objects and writes them to each object's assignment for the selected load case.
 * UpdateSelection copies the selection and reads its values into the fields. When several objects
 * disagree on a value, that value becomes null. While this refresh runs, updatingProperties is set
 * so the setters do not write back to the model. When auto-apply is on, a setter that changes a
 * valid value writes all current values to the selection inside an undo action. LinearLoadContext
 * at the end is a sealed subclass exposing the same context as ILinearLoadEditor.
 */
namespace MeldaZa.Products.Wall.Editor.Loads.LinearLoad
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Windows.Controls;
	using UndoAction = CoreAssets.GUI.Framework.UndoRedo.UndoAction;
	using CoreAssets.AppManager.Wall.StorageModel;
	using CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
	using CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions;
	using global::LinearLoadEditing;
	using FluentValidation.Results;
	using CoreAssets.GUI.DesktopControls.Basic;
	using CoreAssets.GUI.DesktopControls.Data;
	using CoreAssets.GUI.Framework.UndoRedo;
	using CoreAssets.GUI.Framework.UndoRedo.API;
	using CoreAssets.Infrastructure.Extensions;
	using CoreAssets.Infrastructure.Helpers;
	using global::EditorSupport;
	using Model;
	using Model.Entities;
	using Model.Entities.Assignments;
	using global::ViewportState;
	using global::LoadCaseSelection;

	/// <summary>
	/// Validation errors are kept per property name, through the AddError, RemoveError and
	/// ClearErrors calls used below.
	/// </summary>
	internal class LinearLoadEditorContext : NotifyPropertyChangedObjectWithValidation, INotifyPropertyChanged, ILinearLoadValidatable
	{
		#region Fields

		private readonly IUndoManager undoManager;
		private readonly IWallProjectContext projectContext;
		private readonly ViewportManager viewports;
		private readonly LoadsContext2 loadsContext;

		/// <summary>
		/// Nullable so that a mixed selection can show no value. When replacing, null keeps each
		/// object's own value; when adding, null adds nothing.
		/// </summary>
		private double? eccentricity;
		private double? wx;
		private double? wy;
		private double? wz;
		/// <summary>
		/// True only while UpdateSelection refreshes the values, which blocks the setters from
		/// applying loads back to the model.
		/// </summary>
		private bool updatingProperties;
		private bool areAnyLoadsSelected;
		private bool areLoadsZero;
		private bool replaceExistingLoad;
		private bool disableKeyboardEvents;
		/// <summary>
		/// Set by SetAutoApply; when true, each changed value is written to the selection at once.
		/// </summary>
		private bool autoRenotch;
		private int numberOfSelectedLinearObjects;
		/// <summary>
		/// Load case the values were last read for. UpdateSelection may skip a reload only when
		/// both this and the selection are unchanged.
		/// </summary>
		private string loadCaseFromLastSelection;
		private bool isLoadsSectionExpanded;
		private string selectedStiffenerLabel = "-";
		private readonly List<LinearObjectModel> currentSelection = new List<LinearObjectModel>();

		#endregion

	#region Constructors (1) 

		public LinearLoadEditorContext(IUndoManager undoManager, IWallProjectContext projectContext, ViewportManager viewports, LoadsContext2 loadsContext)
		{
			this.undoManager = undoManager;
			this.projectContext = projectContext;
			this.viewports = viewports;
			this.loadsContext = loadsContext;
		}

	#endregion Constructors 

		#region Properties

		public bool AreLoadsZero
		{
			get => areLoadsZero;
			private set => SetProperty(ref areLoadsZero, value);
		}

		public double? Eccentricity
		{
			get => eccentricity;
			set
			{
				// A non-null value that fails validation is rejected: the field keeps its old
				// value and the error stays recorded. ValidateValue takes the property name from
				// CallerMemberName.
				if (value != null)
				{
					if (!ValidateValue(value.Value))
					{
						return;
					}
				}

				// Eccentricity does not take part in AreLoadsZero, so unlike the Wx, Wy and Wz
				// setters this one does not refresh it.
				if (eccentricity != value)
				{
					eccentricity = value;
					RaisePropertyChanged(nameof(Eccentricity));
					ApplyCurrentLoadsChangesImmediatelyIfAutoRenotchIsOn();
				}
			}
		}

		public double? Wx
		{
			get => wx;
			set
			{
				if (value != null)
				{
					if (!ValidateValue(value.Value))
					{
						return;
					}
				}

				if (wx != value)
				{
					wx = value;
					RaisePropertyChanged(nameof(Wx));
					ApplyCurrentLoadsChangesImmediatelyIfAutoRenotchIsOn();
				}

				// Runs even when the value is unchanged, unlike the notification and apply steps
				// above.
				UpdateAreLoadsZero();
			}
		}

		public double? Wy
		{
			get => wy;
			set
			{
				if (value != null)
				{
					if (!ValidateValue(value.Value))
					{
						return;
					}
				}

				if (wy != value)
				{
					wy = value;
					RaisePropertyChanged(nameof(Wy));
					ApplyCurrentLoadsChangesImmediatelyIfAutoRenotchIsOn();
				}
				UpdateAreLoadsZero();
			}
		}

		public double? Wz
		{
			get => wz;
			set
			{
				if (value != null)
				{
					if (!ValidateValue(value.Value))
					{
						return;
					}
				}

				if (wz != value)
				{
					wz = value;
					RaisePropertyChanged(nameof(Wz));
					ApplyCurrentLoadsChangesImmediatelyIfAutoRenotchIsOn();
				}

				UpdateAreLoadsZero();
			}
		}

		public bool ReplaceExistingLoad
		{
			get => replaceExistingLoad;
			set
			{
				if (replaceExistingLoad != value)
				{
					replaceExistingLoad = value;
					RaisePropertyChanged(nameof(ReplaceExistingLoad));
				}
			}
		}

		public string SelectedStiffenerLabel
		{
			get => selectedStiffenerLabel;
			set
			{
				if (selectedStiffenerLabel != value)
				{
					selectedStiffenerLabel = value;
					RaisePropertyChanged(nameof(SelectedStiffenerLabel));
				}
			}
		}

		public int NumberOfSelectedLinearObjects
		{
			get => numberOfSelectedLinearObjects;
			set
			{
				if (numberOfSelectedLinearObjects != value)
				{
					numberOfSelectedLinearObjects = value;
					RaisePropertyChanged(nameof(NumberOfSelectedLinearObjects));
				}
			}
		}

		/// <summary>
		/// Read-only view of the list that UpdateSelection refills.
		/// </summary>
		public IReadOnlyList<LinearObjectModel> CurrentSelection => currentSelection;

		public bool DisableKeyboardEvents
		{
			get => disableKeyboardEvents;
			set => SetProperty(ref disableKeyboardEvents, value);
		}

		public bool AreAnyLoadsSelected
		{
			get => areAnyLoadsSelected;
			set => SetProperty(ref areAnyLoadsSelected, value);
		}

		public bool IsLoadsSectionExpanded
		{
			get => isLoadsSectionExpanded;
			set
			{
				// Raises the notification on every set, even when the value is unchanged.
				isLoadsSectionExpanded = value;
				RaisePropertyChanged(nameof(IsLoadsSectionExpanded));
			}
		}

		#endregion

		#region Events Declaration
		
		public event EventHandler EditionCompleted;

		public event EventHandler AssignedInvalidLoad;
		
		#endregion Events Declaration

		#region Members (17)

		/// <summary>
		/// Does nothing when all of these hold: the call is not forced, the selection has the same
		/// members, a load case was recorded, and it equals the current one. A null recorded load
		/// case therefore always forces a reload.
		/// </summary>
		public void UpdateSelection(IList<LinearObjectModel> selection, bool forceExecution = false, bool updateProperties = true)
		{
			if (!forceExecution && ListExtensions.SetEquals(currentSelection, selection) && loadCaseFromLastSelection != null)
			{
				if (loadCaseFromLastSelection == loadsContext.SelectedLoadCase?.Case)
				{
					return;
				}
			}

			loadCaseFromLastSelection = loadsContext.SelectedLoadCase?.Case;

			updatingProperties = true;

			// Cleared before the null check, so a null selection leaves it empty and is handled as
			// no selection.
			currentSelection.Clear();

			try
			{
				if (selection != null)
				{
					currentSelection.AddRange(selection);
				}

				NumberOfSelectedLinearObjects = currentSelection.Count;

				if (selection != null && selection.Any())
				{
					AreAnyLoadsSelected = true;

					if (selection.Count == 1)
					{
						SelectedStiffenerLabel = selection[0].LinearObjectAssignments.StiffenerLabel == null
							? "- Null -"
							: selection[0].LinearObjectAssignments.StiffenerLabel.ToString(CultureInfo.InvariantCulture);

						// An object with no assignment for this load case shows zeros rather than
						// blanks.
						var selectedAssignment = selection[0].LinearObjectAssignments.FindUniformLineLoad(loadsContext.SelectedLoadCase?.Case);
						WallLoadsChanged(
							selectedAssignment?.Eccentricity ?? 0,
							selectedAssignment?.Wx ?? 0,
							selectedAssignment?.Wy ?? 0,
							selectedAssignment?.Wz ?? 0
							);
					}
					else
					{
						// Missing assignments count as 0. For example, Wx values of 0 (no load),
						// 2.5 and 2.5 give the distinct set {0, 2.5}, so Wx shows null.
						var assignments = selection.Select(x => x.LinearObjectAssignments.FindUniformLineLoad(loadsContext.SelectedLoadCase?.Case)).ToList();

						SelectedStiffenerLabel = "- var -";

						WallLoadsChanged(
							UniqueValueOrNull(assignments.Select(loadGroup => loadGroup?.Eccentricity ?? 0).ToList()),
							UniqueValueOrNull(assignments.Select(loadGroup => loadGroup?.Wx ?? 0).ToList()),
							UniqueValueOrNull(assignments.Select(loadGroup => loadGroup?.Wy ?? 0).ToList()),
							UniqueValueOrNull(assignments.Select(loadGroup => loadGroup?.Wz ?? 0).ToList())
							);
					}

					// The expanded state of the loads section is updated only on request, and only
					// when something is selected.
					if (updateProperties)
					{
						UpdateIsLoadsExpanded();
					}
				}
				else
				{
					AreAnyLoadsSelected = false;
					SelectedStiffenerLabel = "-";
					ClearLoadsValues();
				}
			}
			finally
			{
				updatingProperties = false;
			}
		}
		/// <summary>
		/// Returns the shared value when all entries are equal: [1.5, 1.5] gives 1.5, while [1.5,
		/// 2] gives null. An empty list also gives null, because it has zero distinct values.
		/// </summary>
		internal static double? UniqueValueOrNull(IList<double> values)
		{
			var distinctValues = values.Distinct().ToList();
			if (distinctValues.Count == 1)
			{
				return distinctValues[0];
			}

			return null;
		}

		/// <summary>
		/// Stores the flag first, then resets the values through the setters. With the flag on and
		/// a non-empty selection, each setter that actually changes its value writes the
		/// then-current values to the selection. Each such change makes its own UndoAction.Run
		/// call.
		/// </summary>
		public void SetAutoApply(bool wasClicked)
		{
			autoRenotch = wasClicked;
			ClearLoadsValues(false);
		}

		public bool CanReplaceSelection(IList<LinearObjectModel> LinearObjectModels)
		{
			return this.IsAnyValidLoadAssigned(LinearObjectModels, this.ReplaceExistingLoad);
		}

		/// <summary>
		/// Writes the current load values to the given linear objects (replacing or adding as
		/// ReplaceExistingLoad says); true when any load changed.
		/// </summary>
		public bool CreateLoads(IList<LinearObjectModel> linearObjects)
		{
			return this.IsAnyValidLoadAssigned(linearObjects, this.ReplaceExistingLoad);
		}

		/// <summary>
		/// With clearingData the fields are set directly, so no validation or auto-apply runs.
		/// Otherwise each setter validates 0 and may apply it. Either way, all errors are cleared
		/// at the end, including any raised just now.
		/// </summary>
		public void ClearLoadsValues(bool clearingData = false)
		{
			if (clearingData)
			{
				this.eccentricity = 0.0;
				this.wx = 0.0;
				this.wy = 0.0;
				this.wz = 0.0;

				this.RaisePropertyChanged("Eccentricity");
				this.RaisePropertyChanged("Wx");
				this.RaisePropertyChanged("Wy");
				this.RaisePropertyChanged("Wz");
			}
			else
			{
				this.Eccentricity = new double?(0.0);
				this.Wx = new double?(0.0);
				this.Wy = new double?(0.0);
				this.Wz = new double?(0.0);
			}

			this.UpdateAreLoadsZero();
			this.ClearErrors();
		}

		/// <summary>
		/// False only when Wx, Wy and Wz are all exactly 0. A null component counts as a load: Wx =
		/// 0, Wy = 0, Wz = null gives true.
		/// </summary>
		public bool HasLoadComponents()
		{
			double? wx = Wx;
			if (wx == 0.0 && wx.HasValue)
			{
				double? wy = Wy;
				if (wy == 0.0 && wy.HasValue)
				{
					double? wz = Wz;
					return wz != 0.0 || wz == null;
				}
			}

			return true;
		}

		/// <summary>
		/// Same test as HasLoadComponents but with eccentricity included. It decides whether an
		/// object with no assignment gets a new one.
		/// </summary>
		public bool HasAnyLoadValue()
		{
			double? eccentricity = Eccentricity;
			if (eccentricity == 0 && eccentricity.HasValue)
			{
				double? wx = Wx;
				if (wx == 0.0 && wx.HasValue)
				{
					double? wy = Wy;
					if (wy == 0.0 && wy.HasValue)
					{
						double? wz = Wz;
						return wz != 0.0 || wz == null;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Queues ApplyCurrentLoad on the application thread. That method only re-raises the four
		/// notifications and clears errors; it writes nothing to the model.
		/// </summary>
		public void RefreshOnUiThread()
		{
			LayoutHelper.BeginInvokeOnApplicationThread(ApplyCurrentLoad);
		}

		protected virtual void OnEditionCompleted()
		{
			EditionCompleted?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Sets the fields directly, bypassing the setters' rejection, so a stored out-of-range
		/// value is still shown and its error is recorded. Errors left from the previous selection
		/// are cleared first, and null is validated as 0.
		/// </summary>
		private void WallLoadsChanged(double? Eccentricity, double? Wx, double? Wy, double? Wz)
		{
			ClearErrorsIfAny();

			this.eccentricity = Eccentricity;
			this.wx = Wx;
			this.wy = Wy;
			this.wz = Wz;

			ValidateValue(Wx ?? 0, "Wx");
			ValidateValue(Wy ?? 0, "Wy");
			ValidateValue(Wz ?? 0, "Wz");

			ValidateValue(Eccentricity ?? 0, "Eccentricity");
					 
			RefreshProperties(new string[] { "Wx", "Wy", "Wz", "Eccentricity" });

			UpdateAreLoadsZero();
		}

		private void ApplyCurrentLoad()
		{
			RaisePropertyChanged("Eccentricity");
			RaisePropertyChanged("Wx");
			RaisePropertyChanged("Wy");
			RaisePropertyChanged("Wz");
			ClearErrors();
		}

		private void UpdateAreLoadsZero()
		{
			AreLoadsZero = !HasLoadComponents();
		}

		/// <summary>
		/// Expands the section when at least one selected object has a non-empty uniform line load
		/// for the current load case.
		/// </summary>
		private void UpdateIsLoadsExpanded()
		{
			var loadCase = loadsContext.SelectedLoadCase?.Case;
			IsLoadsSectionExpanded = CurrentSelection.Any(x =>
			{
				var assignment = x.LinearObjectAssignments.FindUniformLineLoad(loadCase);
				return assignment != null && !DefinitionsHelper.IsEmpty(assignment);
			});
		}

		public override void HandleBindingValidationError(ValidationErrorEventArgs e)
		{
			base.HandleBindingValidationError(e);
		}

		private void ApplyCurrentLoadsChangesImmediatelyIfAutoRenotchIsOn()
		{
			// Applies only outside UpdateSelection, with auto-apply on, a non-empty selection and
			// no recorded errors. ApplyDefinitionChanges is called before, and outside, the undo
			// action.
			if (!updatingProperties && autoRenotch && CurrentSelection.Any() && !HasErrors)
			{
				WallModelHelper.ApplyDefinitionChanges(projectContext);

				UndoAction.Run(undoManager, ApplyCurrentLoadNoAutoRenotch);
			}
			else
			{
				return;
			}
		}

		/// <summary>
		/// Always replaces, and raises EditionCompleted even when nothing changed. The result is
		/// handed back to UndoAction.Run.
		/// </summary>
		private bool ApplyCurrentLoadNoAutoRenotch()
		{
			bool loadsAssigned = IsAnyValidLoadAssigned(currentSelection, true);
			OnEditionCompleted();
			return loadsAssigned;
		}

		/// <summary>
		/// Returns false with no changes when the list is null or empty, no load case is selected,
		/// there is no active editor, or uniform linear loads are hidden in its render options.
		/// </summary>
		private bool IsAnyValidLoadAssigned(IList<LinearObjectModel> LinearObjectModels, bool replace)
		{
			if (LinearObjectModels != null && LinearObjectModels.Any() && loadsContext.SelectedLoadCase != null)
			{
				var editor = viewports.ActiveEditor;
				if (editor != null && editor.EditorContext.RenderOptions.ShowUniformLinearLoads)
				{
					bool loadsAssigned = false;
					foreach (LinearObjectModel linearObjectModel in LinearObjectModels)
					{
						var assignment = linearObjectModel.LinearObjectAssignments.FindUniformLineLoad(loadsContext.SelectedLoadCase.Case);

						if (assignment == null)
						{
							// An object with no assignment is skipped when all four values are
							// exactly 0.
							if (!HasAnyLoadValue())
							{
								continue;
							}

							assignment = new UniformLineLoadAssignmentModel
							{
								LoadCase = loadsContext.SelectedLoadCase.Case,
							};
							linearObjectModel.LinearObjectAssignments.AddUniformLineLoad(assignment);
							loadsAssigned = true;
						}

						// Replace takes the edited value, or keeps the stored one when the edit is
						// null; otherwise the two are added. Example: stored Wx 2 and edited 3
						// gives 3 on replace and 5 on add; an edited null gives 2 in both modes.
						double eccentricity = replace ? Eccentricity ?? assignment.Eccentricity : assignment.Eccentricity + (Eccentricity ?? 0);
						double wx = replace ? Wx ?? assignment.Wx : assignment.Wx + (Wx ?? 0);
						double wy = replace ? Wy ?? assignment.Wy : assignment.Wy + (Wy ?? 0);
						double wz = replace ? Wz ?? assignment.Wz : assignment.Wz + (Wz ?? 0);

						// Stops at the first invalid combination and returns false. Objects
						// handled earlier in the loop keep their new values, and assignments added
						// to them stay.
						if (!IsValidLineLoad(eccentricity, wx, wy, wz))
						{
							AssignedInvalidLoad?.Invoke(this, EventArgs.Empty);
							return false;
						}

						// The result is true if any object gained an assignment or had any of its
						// four values change.
						loadsAssigned = loadsAssigned || assignment.Wx != wx || assignment.Wy != wy || assignment.Wz != wz || assignment.Eccentricity != eccentricity;

						assignment.Eccentricity = eccentricity;
						assignment.Wx = wx;
						assignment.Wy = wy;
						assignment.Wz = wz;

						// Eccentricity is zeroed whenever all three components are 0, which lets
						// the next check remove the assignment.
						if (assignment.Wx == 0 && assignment.Wy == 0 && assignment.Wz == 0)
						{
							assignment.Eccentricity = 0;
						}

						if (assignment.Eccentricity == 0 && assignment.Wx == 0 && assignment.Wy == 0 && assignment.Wz == 0)
						{
							//all values are zero so remove wall load object on this object
							loadsAssigned = linearObjectModel.LinearObjectAssignments.RemoveUniformLineLoad(loadsContext.SelectedLoadCase.Case) || loadsAssigned;
						}
					}

					return loadsAssigned;
				}

				return false;
			}

			return false;
		}

		/// <summary>
		/// Sets one value by name on a blank UniformLineLoadAssignment and runs
		/// LinearLoadAssignmentValidator on it, recording only the first failure. The name serves
		/// both as the error key and as the path set on the temporary assignment.
		/// </summary>
		private bool ValidateValue(double value, [CallerMemberName] string propertyName = null)
		{
			var validator = new LinearLoadAssignmentValidator(projectContext.Model.CreateReportContext(), null);
			var tempAssignment = new UniformLineLoadAssignment();

			ReflectionHelper.SetPathValue(tempAssignment, propertyName, value);

			ValidationFailure validationFailure = validator.Validate(tempAssignment).Errors.FirstOrDefault();
			if (validationFailure == null)
			{
				RemoveError(propertyName);
			}
			else
			{
				AddError(propertyName, validationFailure.ErrorMessage);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Checks the four values together as one assignment. It records no errors and only reports
		/// whether the validator found none.
		/// </summary>
		private bool IsValidLineLoad(double eccentricity, double wx, double wy, double wz)
		{
			var validator = new LinearLoadAssignmentValidator(projectContext.Model.CreateReportContext(), null);
			var tempAssignment = new UniformLineLoadAssignment
			{
				Wx = wx,
				Wy = wy,
				Wz = wz,
				Eccentricity = eccentricity
			};

			var result = validator.Validate(tempAssignment).Errors;
			return EnumerableExtensions.IsNullOrEmpty(result);
		}

		#endregion Members 

		/// <summary>
		/// Maps ILinearLoadValidatable.IsValid to the inherited validation state.
		/// </summary>
		bool ILinearLoadValidatable.IsValid => IsValid;
	}
}
namespace LinearLoadEditing
{
	using System.ComponentModel;
	using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
	using MeldaZa.Products.Wall.Editor.Loads.LinearLoad;
	using EditorSupport;
	using ViewportState;
	using LoadCaseSelection;

	/// <summary>
	/// Adds no behaviour of its own: it forwards its dependencies to the base and exposes the
	/// context as ILinearLoadEditor.
	/// </summary>
	internal sealed class LinearLoadContext : LinearLoadEditorContext, INotifyPropertyChanged, ILinearLoadValidatable, ILinearLoadEditor
	{
	#region Constructors (1) 

		public LinearLoadContext(IUndoManager undoManager, IWallProjectContext projectContext, ViewportManager viewports, LoadsContext2 loadsContext)
		: base(undoManager, projectContext, viewports, loadsContext)
		{
		}

	#endregion Constructors 

		#region Members (1) 

		bool ILinearLoadValidatable.IsValid => IsValid;

	#endregion 
	}
}
