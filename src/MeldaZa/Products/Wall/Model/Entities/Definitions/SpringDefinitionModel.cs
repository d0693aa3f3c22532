/*
 * Holds one spring definition as an editable, validated model: a label, three values Dx, Dy and
 * Dz, three values Rx, Ry and Rz, and a string id. It can be built from any ISpringDefinition,
 * cloned through ModelCopy, or converted by ToStorageDefinition, which passes this model to the
 * storage SpringDefinition constructor.
 */
namespace MeldaZa.Products.Wall.Model.Entities.Definitions;

using Data.Validation;
using SchemaAndOptions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Validation.Core;

[Validator(typeof(ISpringValidator), false)]
internal sealed class SpringDefinitionModel
	: ValidatedModel, ISpringDefinitionModel, ISpringDefinition
{
	private string _label;
	private double _dx;
	private double _dy;
	private double _dz;
	private double _rx;
	private double _ry;
	private double _rz;
	private string _guid;

	/// <summary>
	/// Copies all seven values and the Guid, so an object made here shares its id with the source.
	/// </summary>
	public SpringDefinitionModel(ISpringDefinition other)
	{
		_label = other.Label;
		_dx = other.Dx;
		_dy = other.Dy;
		_dz = other.Dz;
		_rx = other.Rx;
		_ry = other.Ry;
		_rz = other.Rz;
		_guid = other.Guid;
	}

	/// <summary>
	/// Only the id is set here, so the label stays null and all six values start at zero.
	/// </summary>
	public SpringDefinitionModel()
	{
		_guid = IdHelpers.GenerateId();
	}

	public string Label
	{
		get => _label;
		set => SetPropertyValue(ref _label, value);
	}

	public double Dx
	{
		get => _dx;
		set => SetPropertyValue(ref _dx, value);
	}

	public double Dy
	{
		get => _dy;
		set => SetPropertyValue(ref _dy, value);
	}

	public double Dz
	{
		get => _dz;
		set => SetPropertyValue(ref _dz, value);
	}

	public double Rx
	{
		get => _rx;
		set => SetPropertyValue(ref _rx, value);
	}

	public double Ry
	{
		get => _ry;
		set => SetPropertyValue(ref _ry, value);
	}

	public double Rz
	{
		get => _rz;
		set => SetPropertyValue(ref _rz, value);
	}

	public string Guid
	{
		get => _guid;
		set => SetProperty(ref _guid, value);
	}

	public override object ModelCopy()
	{
		return new SpringDefinitionModel(this);
	}

	public SpringDefinition ToStorageDefinition()
	{
		return new SpringDefinition(this);
	}
}
