/*
 * Wraps image-producing delegates as report image data. The delegates run synchronously on the WPF
 * application dispatcher, so they execute on the UI thread. Any exception from a generator goes to
 * the error service, and the call yields null instead of rethrowing.
 */
using System;
using System.Windows;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using Size = MeldaZa.CoreAssets.Infrastructure.Data.Size;

namespace App.Diagrams;

internal sealed class WallReporterImage : ReporterImageData
{
	private readonly IErrorsHandlingService errorsHandlingService;

	private readonly Func<Size, byte[]> imageGenerator;

	private readonly Func<byte[]> originIndicatorGenerator;

	private readonly WallRenderOptions options = new WallRenderOptions();

	public WallRenderOptions Options => options;

	/// <summary>
	/// Recomputed on every read, and any assigned value is discarded.
	/// </summary>
	public override byte[] OriginIndicatorData
	{
		get
		{
			return RunOnDispatcher(originIndicatorGenerator);
		}
		set
		{
		}
	}

	public WallReporterImage(IErrorsHandlingService errorsHandlingService, Func<Size, byte[]> imageGenerator, Func<byte[]> originIndicatorGenerator)
	{
		this.errorsHandlingService = errorsHandlingService;
		this.imageGenerator = imageGenerator;
		this.originIndicatorGenerator = originIndicatorGenerator;
	}

	/// <summary>
	/// The first non-null result is cached in Data and returned for every later call, whatever size
	/// is requested. A null result from a failed generation is not cached, so the next call tries
	/// again.
	/// </summary>
	public override byte[] GenerateImage(Size size)
	{
		if (base.Data == null)
		{
			base.Data = RunOnDispatcher(imageGenerator, size);
		}
		return base.Data;
	}

	/// <summary>
	/// Dispatcher.Invoke blocks the calling thread until the delegate finishes.
	/// </summary>
	private byte[] RunOnDispatcher(Func<byte[]> generator)
	{
		return Application.Current.Dispatcher.Invoke(delegate
		{
			try
			{
				return generator();
			}
			catch (Exception ex)
			{
				errorsHandlingService.HandleUnexpectedException("Failed to generate image", ex, (OperationSourceInfo)"spMats");
				return null;
			}
		});
	}

	private byte[] RunOnDispatcher(Func<Size, byte[]> generatorWithSize, Size size)
	{
		return Application.Current.Dispatcher.Invoke(delegate
		{
			try
			{
				return generatorWithSize(size);
			}
			catch (Exception ex)
			{
				errorsHandlingService.HandleUnexpectedException("Failed to generate image", ex, (OperationSourceInfo)"spMats");
				return null;
			}
		});
	}
}
