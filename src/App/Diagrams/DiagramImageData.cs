/*
 * Carries the inputs for one report diagram image: solver results, project context, settings, view
 * type, an empty-model flag and per-instance render options. Rendering is handed to
 * BackgroundDiagramsGenerator, which receives this object itself, so callers set these properties
 * before GenerateImage runs.
 */
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Services;
using devDept.Eyeshot;
using EditorSupport;

namespace App.Diagrams;

internal sealed class DiagramImageData : ReporterImageData
{
	private readonly ISolverController solverResults;

	private IWallProjectContext projectContext;

	private readonly ISettingsManager settings;

	private viewType currentViewType;

	private bool nullForEmptyModel;

	private readonly WallRenderOptions options = new WallRenderOptions();

	public ISolverController SolverResults => solverResults;

	public IWallProjectContext ProjectContext
	{
		get
		{
			return projectContext;
		}
		set
		{
			projectContext = value;
		}
	}

	public ISettingsManager Settings => settings;

	public viewType ViewType
	{
		get
		{
			return currentViewType;
		}
		set
		{
			currentViewType = value;
		}
	}

	public bool NullForEmptyModel
	{
		get
		{
			return nullForEmptyModel;
		}
		set
		{
			nullForEmptyModel = value;
		}
	}

	public WallRenderOptions Options => options;

	public DiagramImageData(ISolverController solverResults, IWallProjectContext projectContext, ISettingsManager settings)
	{
		this.solverResults = solverResults;
		ProjectContext = projectContext;
		this.settings = settings;
	}

	/// <summary>
	/// Unlike the base class, nothing is stored in Data here, so each call passes the current
	/// property values and the requested size to the generator again.
	/// </summary>
	public override byte[] GenerateImage(Size size)
	{
		return BackgroundDiagramsGenerator.GenerateImage(this, size);
	}
}
