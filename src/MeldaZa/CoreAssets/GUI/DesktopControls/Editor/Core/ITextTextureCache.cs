using System;
using System.Drawing;
using devDept.Graphics;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    /// <summary>
    /// Represents a text texture cache.
    /// </summary>
    public interface ITextTextureCache : IDisposable
    {
        /// <summary>
		/// Empties cache.
		/// </summary>
		void EmptyCache();

        /// <summary>
        /// Generates the texture of the text without storing it in cache.
        /// </summary>
        TextureBase CreateTexture(EyeshotEditor editor, string txt, Font font, Color foreground, Color background, ContentAlignment alignment, RotateFlipType rotate, float angle = 0);

        /// <summary>
		/// Gets or creates texture of text.
		/// </summary>
		TextureBase GetOrCreate(EyeshotEditor editor, string text, Font textFont, Color textColor, Color fillColor, ContentAlignment textAlign, RotateFlipType rotateFlip, float angle = 0);
    }
}
