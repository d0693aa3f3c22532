/*
 * Editable model of one stiffener design criteria definition: a label, a reinforcement layout,
 * four cover values, minimum and maximum longitudinal reinforcement ratios and a string id. It
 * also holds an IsEnabled flag that depends on the layout: it is false when the layout is Circular
 * and true otherwise. The copy constructor and the Layout setter both compute the flag from the
 * layout instead of copying it. ModelCopy goes through the copy constructor, and ToStorageModel
 * hands the model to the storage-layer definition.
 */
using System;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.Products.Wall.Model.Validation.API;
using Data.Validation;
using SchemaAndOptions;

namespace MeldaZa.Products.Wall.Model.Entities.Definitions;

[Validator(typeof(IStiffenerDesignCriteriaValidator), false)]
internal sealed class StiffenerDesignCriteriaDefinitionModel : ValidatedModel, IDefinition, IStiffenerDesignCriteriaItem,
	IStiffenerDesignCriteriaDefinition
{
	private string label;
	private bool isEnabled;
	private StiffenerReinforcementLayout layout;
	/// <summary>
	/// The four cover values, split by longitudinal or transverse bars and by left/right or
	/// front/back faces.
	/// </summary>
	private double coverLongitudinalLeftRight;
	private double coverLongitudinalFrontBack;
	private double coverTransverseLeftRight;
	private double coverTransverseFrontBack;
	/// <summary>
	/// These two fields back the public MinReinforcementRatio and MaxReinforcementRatio properties.
	/// </summary>
	private double longitudinalMinReinforcementRatio;
	private double longitudinalMaxReinforcementRatio;
	private string guid;

	public StiffenerDesignCriteriaDefinitionModel(IStiffenerDesignCriteriaDefinition other)
	{
		// A null source throws ArgumentNullException.
		if (other == null)
		{
			throw new ArgumentNullException(nameof(other));
		}

		label = other.Label;
		layout = other.Layout;
		// IsEnabled is derived and not read from the source. A Circular source gives false, and a
		// Rectangular source gives true.
		isEnabled = other.Layout != StiffenerReinforcementLayout.Circular;
		coverLongitudinalLeftRight= other.CoverLongitudinalLeftRight;
		coverLongitudinalFrontBack= other.CoverLongitudinalFrontBack;
		coverTransverseLeftRight  = other.CoverTransverseLeftRight;
		coverTransverseFrontBack  = other.CoverTransverseFrontBack;
		longitudinalMinReinforcementRatio = other.MinReinforcementRatio;
		longitudinalMaxReinforcementRatio = other.MaxReinforcementRatio;
		guid = other.Guid;
	}

	/// <summary>
	/// Only the id is set here. isEnabled stays false until Layout is assigned through its setter,
	/// whatever the layout field's default value is.
	/// </summary>
	public StiffenerDesignCriteriaDefinitionModel()
	{
		guid = IdHelpers.GenerateId();
	}

	public string Label
	{
		get { return label; }
		set { SetPropertyValue(ref label, value, nameof(Label)); }
	}

	public bool IsEnabled
	{
		get { return isEnabled; }
		// IsEnabled can be set directly, but the next assignment to Layout overwrites it.
		set { SetProperty(ref isEnabled, value); }
	}

	public StiffenerReinforcementLayout Layout
	{
		get { return layout; }
		set
		{
			SetPropertyValue(ref layout, value, nameof(Layout));
			// The layout is stored first and the flag is then recomputed, every time the setter
			// runs. For example, NormalToWall gives true and Circular gives false.
			IsEnabled = value != StiffenerReinforcementLayout.Circular;
		}
	}

	public double CoverLongitudinalLeftRight
	{
		get { return coverLongitudinalLeftRight; }
		set { SetPropertyValue(ref coverLongitudinalLeftRight, value, nameof(CoverLongitudinalLeftRight)); }
	}

	public double CoverLongitudinalFrontBack
	{
		get { return coverLongitudinalFrontBack; }
		set { SetPropertyValue(ref coverLongitudinalFrontBack, value, nameof(CoverLongitudinalFrontBack)); }
	}

	public double CoverTransverseLeftRight
	{
		get { return coverTransverseLeftRight; }
		set { SetPropertyValue(ref coverTransverseLeftRight, value, nameof(CoverTransverseLeftRight)); }
	}

	public double CoverTransverseFrontBack
	{
		get { return coverTransverseFrontBack; }
		set { SetPropertyValue(ref coverTransverseFrontBack, value, nameof(CoverTransverseFrontBack)); }
	}

	/// <summary>
	/// The public ratio names map onto the longitudinal ratio fields.
	/// </summary>
	public double MinReinforcementRatio
	{
		get { return longitudinalMinReinforcementRatio; }
		set { SetPropertyValue(ref longitudinalMinReinforcementRatio, value, nameof(MinReinforcementRatio)); }
	}

	public double MaxReinforcementRatio
	{
		get { return longitudinalMaxReinforcementRatio; }
		set { SetPropertyValue(ref longitudinalMaxReinforcementRatio, value, nameof(MaxReinforcementRatio)); }
	}

	public string Guid
	{
		get { return guid; }
		set { SetProperty(ref guid, value); }
	}

	/// <summary>
	/// The copy keeps this instance's Guid and recomputes IsEnabled from Layout.
	/// </summary>
	public override object ModelCopy()
	{
		return new StiffenerDesignCriteriaDefinitionModel(this);
	}

	public StiffenerDesignCriteriaDefinition ToStorageModel()
	{
		return new StiffenerDesignCriteriaDefinition(this);
	}
}
