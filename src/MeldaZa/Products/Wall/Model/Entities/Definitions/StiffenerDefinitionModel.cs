/*
 * Holds one editable stiffener cross-section definition and mirrors it to the storage model. Each
 * setter goes through the base class's change helpers so bound views and the validator see edits.
 * Four linked definition objects each have a matching label string, and the code keeps the two in
 * step. The public setters keep label and link together and raise notifications. The Update
 * methods write the fields directly and raise notifications only on request. A Round section
 * always forces a middle flange projection and disables dimension D, whether it comes from a copy
 * or from a later edit.
 */
using System;
using Data.Validation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.Products.Wall.Model.Validation.API;

namespace MeldaZa.Products.Wall.Model.Entities.Definitions {
	[Validator(typeof(IStiffenerDefinitionValidator), false)]
	internal sealed class StiffenerDefinitionModel : ValidatedModel, IDefinition, IStiffenerDefinitionItem, IStiffenerDefinition {
		private string label;
		private string concreteLabel;
		private string reinforcementLabel;
		private string designCriteriaLabel;
		private string crackingCoefficientsLabel;
		private StiffenerSectionType sectionType;
		private double dimensionD;
		private double dimensionB;
		private StiffenerFlangeProjection flangeProjection;
		private double flangeWidthRight;
		private double flangeThicknessLeft;
		private double flangeThicknessRight;
		private double flangeWidthLeft;
		private string guid;
		private ConcreteDefinitionModel concreteDefinition;
		private ReinforcementDefinitionModel reinforcementDefinition;
		private StiffenerDesignCriteriaDefinitionModel stiffenerDesignCriteriaDefinition;
		private StiffenerCrackingCoefficientDefinitionModel stiffenerCrackingCoefficientDefinition;
		private bool isEnabledDimensionD;

		/// <summary>
		/// Copies only the plain data and labels from another definition. The four linked
		/// definition objects stay null here; the item overload fills them in.
		/// </summary>
		public StiffenerDefinitionModel(IStiffenerDefinition other)
		{
			if (other == null) {
				throw new ArgumentNullException(nameof(other));
			}

			label = other.Label;
			concreteLabel = other.ConcreteLabel;
			reinforcementLabel = other.ReinforcementLabel;
			designCriteriaLabel = other.DesignCriteriaLabel;
			crackingCoefficientsLabel = other.CrackingCoefficientsLabel;
			sectionType = other.SectionType;
			dimensionD = other.DimensionD;
			dimensionB = other.DimensionB;
			// A Round source always arrives with AtTheMiddle, whatever projection it carried, so a
			// copy matches what the SectionType setter would enforce.
			flangeProjection = other.SectionType == StiffenerSectionType.Round ? StiffenerFlangeProjection.AtTheMiddle : other.FlangeProjection;
			flangeWidthLeft = other.FlangeWidthLeft;
			flangeWidthRight = other.FlangeWidthRight;
			flangeThicknessLeft = other.FlangeThicknessLeft;
			flangeThicknessRight = other.FlangeThicknessRight;
			guid = other.Guid;
			// Derived from the section type rather than copied, so the flag always agrees with
			// SectionType after construction.
			IsEnabledDimensionD = other.SectionType != StiffenerSectionType.Round;
		}

		/// <summary>
		/// The cast picks the IStiffenerDefinition overload. Without it the call would target this
		/// same constructor. The linked definitions are then shared by reference with the source,
		/// not duplicated.
		/// </summary>
		public StiffenerDefinitionModel(IStiffenerDefinitionItem other)
			: this((IStiffenerDefinition)other)
		{
			concreteDefinition = other.ConcreteDefinition;
			reinforcementDefinition = other.ReinforcementDefinition;
			stiffenerDesignCriteriaDefinition = other.StiffenerDesignCriteriaDefinition;
			stiffenerCrackingCoefficientDefinition = other.StiffenerCrackingCoefficientDefinition;
		}

		/// <summary>
		/// Only the Guid is set here. Every other field keeps its default value until the
		/// properties are assigned.
		/// </summary>
		public StiffenerDefinitionModel()
		{
			guid = SchemaAndOptions.IdHelpers.GenerateId();
		}

		public string Label {
			get { return label; }
			set { SetPropertyValue(ref label, value, nameof(Label)); }
		}

		public string ConcreteLabel {
			get { return concreteLabel; }
			set { SetPropertyValue(ref concreteLabel, value, nameof(ConcreteLabel)); }
		}

		public string ReinforcementLabel {
			get { return reinforcementLabel; }
			set { SetPropertyValue(ref reinforcementLabel, value, nameof(ReinforcementLabel)); }
		}

		public string DesignCriteriaLabel {
			get { return designCriteriaLabel; }
			set { SetPropertyValue(ref designCriteriaLabel, value, nameof(DesignCriteriaLabel)); }
		}

		public string CrackingCoefficientsLabel {
			get { return crackingCoefficientsLabel; }
			set { SetPropertyValue(ref crackingCoefficientsLabel, value, nameof(CrackingCoefficientsLabel)); }
		}

		public StiffenerSectionType SectionType {
			get { return sectionType; }
			set {
				// The new type is stored first, so handlers raised by the following
				// FlangeProjection and IsEnabledDimensionD changes already see the updated
				// SectionType.
				SetPropertyValue(ref sectionType, value, nameof(SectionType));

				// Going through the property raises a change for FlangeProjection too. Switching
				// back to Rectangle leaves the projection at AtTheMiddle.
				if (value == StiffenerSectionType.Round) {
					FlangeProjection = StiffenerFlangeProjection.AtTheMiddle;
				}

				IsEnabledDimensionD = value != StiffenerSectionType.Round;
			}
		}

		public double DimensionD {
			get { return dimensionD; }
			set { SetPropertyValue(ref dimensionD, value, nameof(DimensionD)); }
		}

		public double DimensionB {
			get { return dimensionB; }
			set { SetPropertyValue(ref dimensionB, value, nameof(DimensionB)); }
		}

		public StiffenerFlangeProjection FlangeProjection {
			get { return flangeProjection; }
			set { SetPropertyValue(ref flangeProjection, value, nameof(FlangeProjection)); }
		}

		public double FlangeWidthLeft {
			get { return flangeWidthLeft; }
			set { SetPropertyValue(ref flangeWidthLeft, value, nameof(FlangeWidthLeft)); }
		}

		public double FlangeWidthRight {
			get { return flangeWidthRight; }
			set { SetPropertyValue(ref flangeWidthRight, value, nameof(FlangeWidthRight)); }
		}

		public double FlangeThicknessLeft {
			get { return flangeThicknessLeft; }
			set { SetPropertyValue(ref flangeThicknessLeft, value, nameof(FlangeThicknessLeft)); }
		}

		public double FlangeThicknessRight {
			get { return flangeThicknessRight; }
			set { SetPropertyValue(ref flangeThicknessRight, value, nameof(FlangeThicknessRight)); }
		}

		public bool IsEnabledDimensionD {
			get { return isEnabledDimensionD; }
			set { SetProperty(ref isEnabledDimensionD, value); }
		}

		public string Guid {
			get => guid;
			set => SetProperty(ref guid, value);
		}

		/// <summary>
		/// Nothing happens when the same object is assigned again. Otherwise the label is set
		/// through its property, so two notifications follow: ConcreteLabel first, then
		/// ConcreteDefinition. A null value also clears the label.
		/// </summary>
		public ConcreteDefinitionModel ConcreteDefinition {
			get { return concreteDefinition; }
			set {
				if (concreteDefinition != value) {
					concreteDefinition = value;
					ConcreteLabel = value?.Label;
					RaisePropertyChanged(nameof(ConcreteDefinition));
				}
			}
		}

		public ReinforcementDefinitionModel ReinforcementDefinition {
			get { return reinforcementDefinition; }
			set {
				if (reinforcementDefinition != value) {
					reinforcementDefinition = value;
					ReinforcementLabel = value?.Label;
					RaisePropertyChanged(nameof(ReinforcementDefinition));
				}
			}
		}

		public StiffenerDesignCriteriaDefinitionModel StiffenerDesignCriteriaDefinition {
			get { return stiffenerDesignCriteriaDefinition; }
			set {
				if (stiffenerDesignCriteriaDefinition != value) {
					stiffenerDesignCriteriaDefinition = value;
					DesignCriteriaLabel = value?.Label;
					RaisePropertyChanged(nameof(StiffenerDesignCriteriaDefinition));
				}
			}
		}

		public StiffenerCrackingCoefficientDefinitionModel StiffenerCrackingCoefficientDefinition {
			get { return stiffenerCrackingCoefficientDefinition; }
			set {
				if (stiffenerCrackingCoefficientDefinition != value) {
					stiffenerCrackingCoefficientDefinition = value;
					CrackingCoefficientsLabel = value?.Label;
					RaisePropertyChanged(nameof(StiffenerCrackingCoefficientDefinition));
				}
			}
		}

		/// <summary>
		/// Bypasses the property setters. It always overwrites the link and label, even when
		/// unchanged. When raisePropertyChanged is false, listeners and the validator get no change
		/// notice at all.
		/// </summary>
		public void UpdateConcreteDefinition(ConcreteDefinitionModel definition, bool raisePropertyChanged)
		{
			concreteDefinition = definition;
			concreteLabel = definition?.Label;

			if (raisePropertyChanged) {
				RaisePropertyChanged(nameof(ConcreteDefinition));
				RaisePropertyChanged(nameof(ConcreteLabel));
			}
		}

		/// <summary>
		/// Same pattern as UpdateConcreteDefinition: direct field writes, with both notifications
		/// only on request.
		/// </summary>
		public void UpdateReinforcementDefinition(ReinforcementDefinitionModel definition, bool raisePropertyChanged)
		{
			reinforcementDefinition = definition;
			reinforcementLabel = definition?.Label;

			if (raisePropertyChanged) {
				RaisePropertyChanged(nameof(ReinforcementDefinition));
				RaisePropertyChanged(nameof(ReinforcementLabel));
			}
		}

		/// <summary>
		/// Same pattern: a null definition clears designCriteriaLabel, and notifications depend on
		/// the flag.
		/// </summary>
		public void UpdateStiffenerDesignCriteriaDefinition(StiffenerDesignCriteriaDefinitionModel definition, bool raisePropertyChanged)
		{
			stiffenerDesignCriteriaDefinition = definition;
			designCriteriaLabel = definition?.Label;

			if (raisePropertyChanged) {
				RaisePropertyChanged(nameof(StiffenerDesignCriteriaDefinition));
				RaisePropertyChanged(nameof(DesignCriteriaLabel));
			}
		}

		/// <summary>
		/// Same pattern for the cracking coefficients link and its label.
		/// </summary>
		public void UpdateStiffenerCrackingCoefficientDefinition(StiffenerCrackingCoefficientDefinitionModel definition, bool raisePropertyChanged)
		{
			stiffenerCrackingCoefficientDefinition = definition;
			crackingCoefficientsLabel = definition?.Label;

			if (raisePropertyChanged) {
				RaisePropertyChanged(nameof(StiffenerCrackingCoefficientDefinition));
				RaisePropertyChanged(nameof(CrackingCoefficientsLabel));
			}
		}

		/// <summary>
		/// Hands this model to the storage type's constructor, which reads the values through the
		/// interfaces this class implements.
		/// </summary>
		public StiffenerDefinition ToStorageModel()
		{
			return new StiffenerDefinition(this);
		}

		/// <summary>
		/// Uses the item overload, so the copy keeps the same Guid, label and linked definition
		/// objects as this instance.
		/// </summary>
		public override object ModelCopy()
		{
			return new StiffenerDefinitionModel((IStiffenerDefinitionItem)this);
		}
	}
}
