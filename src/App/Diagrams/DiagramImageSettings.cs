/*
 * Supplies diagram image sizes and scaling factors based on whether the background viewport has
 * hardware acceleration. With acceleration, images are 1500 by 1500 and the label and restraint
 * coefficients are larger. Without it, images are 900 by 900 and the coefficients are smaller.
 */
using System;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace App.Diagrams;

internal static class DiagramImageSettings
{
	public const int DefaultMargin = 100;

	public static System.Drawing.Size DrawingDiagramImageSize
	{
		get
		{
			if (!EditorHardwareAccelerationHelper.BackgroundViewport.IsHardwareAccelerationEnabled)
			{
				return new System.Drawing.Size(900, 900);
			}
			return new System.Drawing.Size(1500, 1500);
		}
	}

	public static System.Windows.Size DiagramImageSize
	{
		get
		{
			if (!EditorHardwareAccelerationHelper.BackgroundViewport.IsHardwareAccelerationEnabled)
			{
				return new System.Windows.Size(900.0, 900.0);
			}
			return new System.Windows.Size(1500.0, 1500.0);
		}
	}

	public static double LabelsCoefficient
	{
		get
		{
			if (!EditorHardwareAccelerationHelper.BackgroundViewport.IsHardwareAccelerationEnabled)
			{
				return 0.9;
			}
			return 1.4;
		}
	}

	public static double RestraintsCoefficient
	{
		get
		{
			if (!EditorHardwareAccelerationHelper.BackgroundViewport.IsHardwareAccelerationEnabled)
			{
				return 1.2;
			}
			return 2.0;
		}
	}

	/// <summary>
	/// Subtracts a 100-unit margin from each image side, takes the smaller result, divides it by
	/// the larger model side and keeps 75 percent. For example, a 20 by 10 model in a 900 by 900
	/// image gives 800 / 20 * 0.75 = 30.
	/// </summary>
	public static double ComputeDiagramScale(Size modelSize, System.Windows.Size imageSize)
	{
		double width = modelSize.Width;
		double height = modelSize.Height;
		double num = Math.Max(width, height);
		double num2 = Math.Min(imageSize.Width - 100.0, imageSize.Height - 100.0);
		return num2 / num * 0.75;
	}

	public static double GetDiagramScale(Size modelSize, System.Windows.Size imageSize)
	{
		return ComputeDiagramScale(modelSize, imageSize);
	}
}
