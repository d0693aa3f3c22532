/*
 * Checks that every shape, linear object, node and grid line in the current wall model lies within
 * length bounds set by the model's structural dimension unit. Validate gets both bounds and runs
 * the four checks in a fixed order. Each check returns false at the first coordinate that
 * IsOutOfRange rejects, and failure is reported by a dialog, an exception or the return value.
 */
using System.Windows;
using EditorSupport;
using PlateDesign;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Model.Entities;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;
namespace WallValidation;

internal sealed class ViewportBoundsValidator : IBoundsValidator
{
	private readonly IWallProjectContext _context;

	private readonly IDialogService _dialogService;

	public ViewportBoundsValidator(IWallProjectContext context, IDialogService dialogService)
	{
		_context = context;
		_dialogService = dialogService;
	}

	public bool Validate(bool showMessage = true, bool revertOnFailure = true)
	{
		// c limits every coordinate, while d limits only the width and height of polygon bounding
		// boxes.
		double c = DesignDefaults.GetLengthLowerBound(_context.Model.Units.DimensionStructure);
		double d = DesignDefaults.GetLengthUpperBound(_context.Model.Units.DimensionStructure);
		// && stops at the first failing check. Empty collections pass, so an empty model returns
		// true.
		if (AreShapesInBounds(c, d) && AreLinearObjectsInBounds(c) && AreNodesInBounds(c) && AreGridLinesInBounds(c))
		{
			return true;
		}
		if (showMessage)
		{
			string text = MeldaZa.CoreAssets.Localizer.Strings.StringCannotCompleteAction.Localize(true) + MeldaZa.CoreAssets.Localizer.Strings.StringViewportExtentsExceeded.Localize();
			_dialogService.Show(_dialogService.ActiveWindow, text, MeldaZa.CoreAssets.AppManager.Wall.Core.WallGlobalInfo.ShortName, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.None);
		}
		// When revertOnFailure is true the method never returns false. The exception is thrown
		// instead, after any message has been shown.
		if (revertOnFailure)
		{
			throw new RevertActionException();
		}
		return false;
	}

	private bool AreGridLinesInBounds(double a)
	{
		foreach (GridLineModel gridLine in _context.Model.GridLines)
		{
			if (IsOutOfRange(gridLine.Location, a))
			{
				return false;
			}
		}
		return true;
	}

	private bool AreNodesInBounds(double a)
	{
		foreach (NodeModel node in _context.Model.Nodes)
		{
			if (IsOutOfRange(node.Location.X, a) || IsOutOfRange(node.Location.Y, a))
			{
				return false;
			}
		}
		return true;
	}

	private bool AreLinearObjectsInBounds(double a)
	{
		foreach (LinearObjectModel linearObject in _context.Model.LinearObjects)
		{
			if (IsOutOfRange(linearObject.StartPoint.X, a) || IsOutOfRange(linearObject.EndPoint.X, a) || IsOutOfRange(linearObject.StartPoint.Y, a) || IsOutOfRange(linearObject.EndPoint.Y, a))
			{
				return false;
			}
		}
		return true;
	}

	private bool AreShapesInBounds(double a, double b)
	{
		foreach (ShapeModel shape in _context.Model.Shapes)
		{
			foreach (PolygonData polygon in shape.Polygons)
			{
				BoundingBoxData boundingBoxData = polygon.BoundingBoxData;
				// Size is tested against the upper bound, while the points below are tested
				// against the lower one.
				if (IsOutOfRange(boundingBoxData.Width, b) || IsOutOfRange(boundingBoxData.Height, b))
				{
					return false;
				}
				foreach (Point points2D in polygon.Points2D)
				{
					if (IsOutOfRange(points2D.X, a) || IsOutOfRange(points2D.Y, a))
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// The test is symmetric. With b = 10, values from -10 to 10 pass, while -10.5 and 10.5 fail.
	/// NaN passes because both comparisons are false.
	/// </summary>
	private bool IsOutOfRange(double a, double b)
	{
		if (!(a < 0.0 - b))
		{
			return a > b;
		}
		return true;
	}
}
