using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.Products.Wall.Model.Entities.Assignments;

namespace MeldaZa.Products.Wall.Model.Entities
{
	/// <summary>
	/// A node of the editor model with its assignment model.
	/// </summary>
	internal interface INodeDefinition : INode
	{
		NodeAssignmentsModel Assignments { get; }
	}

	/// <summary>
	/// A linear object of the editor model with its assignment model.
	/// </summary>
	internal interface ILinearObjectDefinition : ILinearObject
	{
		LinearObjectAssignmentsModel LinearObjectAssignments { get; }
	}

	/// <summary>
	/// A grid line of the editor model.
	/// </summary>
	internal interface IGridLineDefinition : IGridLine
	{
	}
}
