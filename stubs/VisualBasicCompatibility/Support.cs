// Stand-in for Microsoft.VisualBasic.Compatibility (VB6 Support): the pixel/twip conversions the design forms call.
using System.Drawing;

namespace Microsoft.VisualBasic.Compatibility.VB6
{
	public static class Support
	{
		private static float dpiX;
		private static float dpiY;

		private static void EnsureDpi()
		{
			if (dpiX > 0f && dpiY > 0f)
				return;
			float x = 96f, y = 96f;
			try
			{
				using (var bitmap = new Bitmap(1, 1))
				using (var graphics = Graphics.FromImage(bitmap))
				{
					if (graphics.DpiX > 0f) x = graphics.DpiX;
					if (graphics.DpiY > 0f) y = graphics.DpiY;
				}
			}
			catch (System.Exception)
			{
			}
			dpiX = x;
			dpiY = y;
		}

		public static double PixelsToTwipsX(double x)
		{
			EnsureDpi();
			return x * 1440.0 / dpiX;
		}

		public static double PixelsToTwipsY(double y)
		{
			EnsureDpi();
			return y * 1440.0 / dpiY;
		}

		public static double TwipsToPixelsX(double x)
		{
			EnsureDpi();
			return x * dpiX / 1440.0;
		}

		public static double TwipsToPixelsY(double y)
		{
			EnsureDpi();
			return y * dpiY / 1440.0;
		}
	}
}
