/*
 * Base report image entry holding raw image bytes, an origin indicator, print options and
 * descriptive text. The public constructor is for images that are already rendered and rejects a
 * null data or title. Subclasses use the protected constructor and override GenerateImage or
 * OriginIndicatorData to produce bytes on demand.
 */
using System;
using MeldaZa.CoreAssets.Infrastructure.Data;
using ReportFramework;

namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;

public class ReporterImageData
{
	private byte[] data;

	private byte[] originIndicatorData;

	private ImagePrintOptions printOptions;

	private string title;

	private string project;

	private string diagram;

	private bool isLastOnList;

	protected byte[] Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	public virtual byte[] OriginIndicatorData
	{
		get
		{
			return originIndicatorData;
		}
		set
		{
			originIndicatorData = value;
		}
	}

	public ImagePrintOptions PrintOptions
	{
		get
		{
			return printOptions;
		}
		set
		{
			printOptions = value;
		}
	}

	public string Title
	{
		get
		{
			return title;
		}
		set
		{
			title = value;
		}
	}

	public string Project
	{
		get
		{
			return project;
		}
		set
		{
			project = value;
		}
	}

	public string Diagram
	{
		get
		{
			return diagram;
		}
		set
		{
			diagram = value;
		}
	}

	public bool IsLastOnList
	{
		get
		{
			return isLastOnList;
		}
		set
		{
			isLastOnList = value;
		}
	}

	public ReporterImageData(byte[] data, string title)
	{
		Data = data ?? throw new ArgumentNullException("data");
		Title = title ?? throw new ArgumentNullException("title");
	}

	/// <summary>
	/// Leaves Data and Title null for subclasses that fill them later.
	/// </summary>
	protected ReporterImageData()
	{
	}

	/// <summary>
	/// Returns the stored bytes unchanged and ignores the requested size.
	/// </summary>
	public virtual byte[] GenerateImage(Size size)
	{
		return Data;
	}
}
