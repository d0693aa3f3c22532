/*
 * Builds a validation report context from a wall model by converting it to its storage model
 * first.
 */
using App.WallModelValidation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.Products.Wall.Model;

namespace WallExtensions;

internal static class WallModelExtensions
{
	public static ValidationContext2 ToValidationContext(this WallModel a)
	{
		WallStorageModel designDescription = a.ToStorageModel();
		return designDescription.ToReportModel();
	}
}
