/*
 * Editable model of one stiffener cracking coefficient definition: a label, an area, two inertia
 * values, a torsion value and a string id. Changes go through the ValidatedModel base, and the
 * attribute names the validator for this type. An instance is built either empty with a fresh id
 * or by copying every field of another definition. ModelCopy uses the copying path, and
 * ToStorageModel hands the model to the storage-layer definition.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.Products.Wall.Model.Validation.API;
using Data.Validation;
using SchemaAndOptions;

namespace MeldaZa.Products.Wall.Model.Entities.Definitions;

[Validator(typeof(IStiffenerCrackingCoefficientValidator), false)]
internal sealed class StiffenerCrackingCoefficientDefinitionModel : ValidatedModel, IDefinition, IStiffenerCrackingCoefficientItem,
	IStiffenerCrackingCoefficientDefinition
{
	private string label;
	private double area;
	private double inertiaY;
	private double inertiaZ;
	private double torsion;
	private string guid;

	/// <summary>
	/// Copies every field, Guid included, so the copy has the same id as its source; a caller that
	/// needs a distinct row must assign a new Guid afterwards, as the panel view model does.
	/// </summary>
	public StiffenerCrackingCoefficientDefinitionModel(IStiffenerCrackingCoefficientDefinition other)
	{
		label = other.Label;
		area = other.Area;
		inertiaY = other.InertiaY;
		inertiaZ = other.InertiaZ;
		torsion = other.Torsion;
		guid = other.Guid;
	}

	public StiffenerCrackingCoefficientDefinitionModel()
	{
		// Only the id is set here; the label stays null and the numeric values stay at zero.
		guid = IdHelpers.GenerateId();
	}

	public string Label
	{
		get { return label; }
		// Setters pass the property name to SetPropertyValue on the base, while Guid below goes
		// through SetProperty instead.
		set { SetPropertyValue(ref label, value, nameof(Label)); }
	}

	public double Area
	{
		get { return area; }
		set { SetPropertyValue(ref area, value, nameof(Area)); }
	}

	public double InertiaY
	{
		get { return inertiaY; }
		set { SetPropertyValue(ref inertiaY, value, nameof(InertiaY)); }
	}

	public double InertiaZ
	{
		get { return inertiaZ; }
		set { SetPropertyValue(ref inertiaZ, value, nameof(InertiaZ)); }
	}

	public double Torsion
	{
		get { return torsion; }
		set { SetPropertyValue(ref torsion, value, nameof(Torsion)); }
	}

	public string Guid
	{
		get { return guid; }
		set { SetProperty(ref guid, value); }
	}

	public StiffenerCrackingCoefficientDefinition ToStorageModel()
	{
		return new StiffenerCrackingCoefficientDefinition(this);
	}

	/// <summary>
	/// The returned copy shares this instance's Guid.
	/// </summary>
	public override object ModelCopy()
	{
		return new StiffenerCrackingCoefficientDefinitionModel(this);
	}
}
