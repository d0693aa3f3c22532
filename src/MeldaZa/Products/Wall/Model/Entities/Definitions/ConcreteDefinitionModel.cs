using System.Runtime.CompilerServices;
using FluentValidation;
using FluentValidation.Results;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using Data.Validation;
using MeldaZa.Products.Wall.Model.Validation.Core;
using SchemaAndOptions;

namespace MeldaZa.Products.Wall.Model.Entities.Definitions
{
	/// <summary>
	/// Model class for 'ConcreteDefinition'
	/// </summary>
	[Validator(typeof(ConcreteDefinitionValidator), false)]
	sealed internal class ConcreteDefinitionModel : ValidatedModel, ConcreteItem, IConcreteDefinition
	{
		/// <summary>
		/// Each field backs a property of the same name; the copy constructor writes these directly
		/// so copying raises no change events and runs no validation.
		/// </summary>
		private string label;
		private double compressiveStrength;
		private double densityAndUnitWeight;
		private double youngModulus;
		private double poissonRatio;
		private bool isPrecast;
		private string guid;

		/// <summary>
		/// Creates a copy from another instance of 'ConcreteDefinition'
		/// </summary>
		public ConcreteDefinitionModel(IConcreteDefinition other)
		{
			/// accessing private fields, instead of public properties, will prevent triggering 'PropertyChanged' events, when instantiating the object from another instance
			label = other.Label;
			compressiveStrength = other.CompressiveStrength;
			densityAndUnitWeight = other.DensityAndUnitWeight;
			youngModulus = other.YoungModulus;
			poissonRatio = other.PoissonRatio;
			isPrecast = other.IsPrecast;
			// The copy keeps the source's Guid, so a copy made for editing still identifies the
			// same definition.
			guid = other.Guid;
		}

		/// <summary>
		/// Creates a new instance of 'ConcreteDefinition'
		/// </summary>
		public ConcreteDefinitionModel()
		{
			// Goes through the Guid property, not the field, so a new instance raises a change
			// event for its id; Guid uses plain SetProperty, so its rules are not checked per
			// property here.
			Guid = IdHelpers.GenerateId();
		}

		/// <summary>
		/// Gets or sets the value of 'Label'
		/// </summary>
		public string Label { get { return label; } set { SetPropertyValue(ref label, value); } }
		
		/// <summary>
		/// Gets or sets the value of 'CompressiveStrength'
		/// </summary>
		public double CompressiveStrength { get { return compressiveStrength; } set { SetPropertyValue(ref compressiveStrength, value); } }
		
		/// <summary>
		/// Gets or sets the value of 'DensityAndUnitWeight'
		/// </summary>
		public double DensityAndUnitWeight { get { return densityAndUnitWeight; } set { SetPropertyValue(ref densityAndUnitWeight, value); } }
		
		/// <summary>
		/// Gets or sets the value of 'YoungModulus'
		/// </summary>
		public double YoungModulus { get { return youngModulus; } set { SetPropertyValue(ref youngModulus, value); } }
		
		/// <summary>
		/// Gets or sets the value of 'PoissonRatio'
		/// </summary>
		public double PoissonRatio { get { return poissonRatio; } set { SetPropertyValue(ref poissonRatio, value); } }
		
		/// <summary>
		/// Gets or sets the value of 'IsPrecast'
		/// </summary>
		public bool IsPrecast { get { return isPrecast; } set { SetPropertyValue(ref isPrecast, value); } }
		
		/// <summary>
		/// Gets or sets the value of 'Guid'
		/// </summary>
		public string Guid { get { return guid; } set { SetProperty(ref guid, value); } }

		

		/// <summary>
		/// Creates instance of 'ConcreteDefinition' from this model
		/// </summary>
		public ConcreteDefinition ToDefinition()
		{
			// The returned definition is built from this model's current values, including any
			// that still have recorded errors.
			return new ConcreteDefinition(this);
		}

		/// <summary>
		/// Creates copy of this data
		/// </summary>
		public override object ModelCopy()
		{
			// The copy carries the values only; its error list starts empty and IsAssigned and
			// EnableAutoValidation are back at their defaults.
			return new ConcreteDefinitionModel(this);
		}
	}
}
