/*
 * Holds one reinforcement definition (label, yield strength, Young's modulus and a string id) as
 * an editable, validated model that can be copied or turned into a storage
 * ReinforcementDefinition. The copy constructor takes every value, the id included, from any
 * IReinforcementDefinition, while the parameterless constructor only creates a fresh id.
 */
namespace MeldaZa.Products.Wall.Model.Entities.Definitions;

using Data.Validation;
using SchemaAndOptions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Validation.Core;

[Validator(typeof(IReinforcementValidator), false)]
internal sealed class ReinforcementDefinitionModel
	: ValidatedModel, IReinforcementDefinitionModel, IReinforcementDefinition
{
	private string _label;
	private double _yieldStrength;
	private double _youngModulus;
	private string _guid;

	/// <summary>
	/// Copies the id as well, so ModelCopy returns an object with the same Guid, and a row that
	/// needs its own id must have a new one assigned.
	/// </summary>
	public ReinforcementDefinitionModel(IReinforcementDefinition other)
	{
		_label = other.Label;
		_yieldStrength = other.YieldStrength;
		_youngModulus = other.YoungModulus;
		_guid = other.Guid;
	}

	public ReinforcementDefinitionModel()
	{
		_guid = IdHelpers.GenerateId();
	}

	public string Label
	{
		get => _label;
		set => SetPropertyValue(ref _label, value);
	}

	public double YieldStrength
	{
		get => _yieldStrength;
		set => SetPropertyValue(ref _yieldStrength, value);
	}

	public double YoungModulus
	{
		get => _youngModulus;
		set => SetPropertyValue(ref _youngModulus, value);
	}

	public string Guid
	{
		get => _guid;
		set => SetProperty(ref _guid, value);
	}

	public ReinforcementDefinition ToStorageDefinition()
	{
		return new ReinforcementDefinition(this);
	}

	public override object ModelCopy()
	{
		return new ReinforcementDefinitionModel(this);
	}
}
