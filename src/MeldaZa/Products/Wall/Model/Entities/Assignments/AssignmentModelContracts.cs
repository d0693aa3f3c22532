using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.Products.Wall.Model.Entities.Definitions;

namespace MeldaZa.Products.Wall.Model.Entities.Assignments
{
	/// <summary>
	/// A node's assignments with the definitions their labels name.
	/// </summary>
	internal interface INodeAssignmentsModel : INodeAssignments
	{
		SupportDefinitionModel SupportDefinition { get; }

		SpringDefinitionModel SpringDefinition { get; }

		IReadOnlyList<PointLoadAssignmentModel> PointLoadsAssignments { get; }
	}

	/// <summary>
	/// A plate's assignments with its definition and area load models.
	/// </summary>
	internal interface IPlateAssignmentsModel : IPlateAssignments
	{
		PlateDefinitionModel PlateDefinition { get; }

		IReadOnlyList<UniformAreaLoadAssignmentModel> UniformAreaLoads { get; }

		IReadOnlyList<LinearAreaLoadAssignmentModel> LinearAreaLoads { get; }
	}

	/// <summary>
	/// A linear object's assignments with the definitions their labels name.
	/// </summary>
	internal interface ILinearObjectAssignmentsModel : ILinearObjectAssignments
	{
		SupportDefinitionModel SupportDefinition { get; }

		StiffenerDefinitionModel StiffenerDefinition { get; }

		IReadOnlyList<UniformLineLoadAssignmentModel> UniformLineLoadsAssignments { get; }
	}

	/// <summary>
	/// A point load with its load case definition.
	/// </summary>
	internal interface IPointLoadAssignmentModel : IPointLoadAssignment
	{
		LoadCaseDefinitionModel LoadCaseDefinition { get; }
	}

	/// <summary>
	/// A uniform area load with its load case definition.
	/// </summary>
	internal interface IUniformAreaLoadAssignmentModel : IUniformAreaLoadAssignment
	{
		LoadCaseDefinitionModel LoadCaseDefinition { get; }
	}

	/// <summary>
	/// A linearly varying area load with its load case definition.
	/// </summary>
	internal interface ILinearAreaLoadAssignmentModel : ILinearAreaLoadAssignment
	{
		LoadCaseDefinitionModel LoadCaseDefinition { get; }
	}

	/// <summary>
	/// A uniform line load with its load case definition.
	/// </summary>
	internal interface IUniformLineLoadAssignmentModel : IUniformLineLoadAssignment
	{
		LoadCaseDefinitionModel LoadCaseDefinition { get; }
	}
}
