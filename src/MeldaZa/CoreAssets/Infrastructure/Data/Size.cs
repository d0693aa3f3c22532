using System;

namespace MeldaZa.CoreAssets.Infrastructure.Data
{
	/// <summary>
	/// A width and a height (pictures, pages, drawing areas).
	/// </summary>
	[Serializable]
	public struct Size
	{
		public Size(double width, double height)
		{
			Width = width;
			Height = height;
		}

		public double Width { get; set; }

		public double Height { get; set; }

		public override string ToString()
		{
			return Width + "x" + Height;
		}
	}
}
