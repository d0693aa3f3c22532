using MeldaZa.CoreAssets.GUI.Reporter.Core.Application.API;

namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;

/// <summary>
/// What a printed view report shows: the picture of the view, the file it comes from and the
/// header texts.
/// </summary>
public sealed class ReportRequest
{
	public string FilePath { get; set; }

	/// <summary>The window the report dialog belongs to.</summary>
	public object WindowOwner { get; set; }

	/// <summary>The view picture, a ReporterImageData.</summary>
	public object ImageData { get; set; }

	public ReporterUnitsSystem UnitSystem { get; set; }

	public string ProductInfo { get; set; }

	public string LicenseInfo { get; set; }
}
