using System;
using System.Collections.Generic;
using System.Drawing;
using devDept.Graphics;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    /// <summary>
    /// Text textures by text, font, colours, alignment and rotation. A texture here carries the
    /// measured size of the text (what the callers read); no pixels are kept.
    /// </summary>
    public sealed class TextTextureCache : ITextTextureCache
    {
        /// <summary>
        /// Every argument except the editor is part of the key, so the same text in another colour
        /// or rotation gets its own entry.
        /// </summary>
        private readonly Dictionary<Tuple<string, Font, Color, Color, ContentAlignment, RotateFlipType, float>, TextureBase> cache =
            new Dictionary<Tuple<string, Font, Color, Color, ContentAlignment, RotateFlipType, float>, TextureBase>();

        public void EmptyCache()
        {
            foreach (var texture in cache.Values)
            {
                // Cached textures are disposed here. Callers must not keep them past EmptyCache or
                // Dispose.
                texture.Dispose();
            }

            cache.Clear();
        }

        public TextureBase CreateTexture(EyeshotEditor editor, string txt, Font font, Color foreground, Color background, ContentAlignment alignment, RotateFlipType rotate, float angle = 0)
        {
            if (string.IsNullOrEmpty(txt) || font == null)
            {
                // GetOrCreate does not cache this null result, so it is computed again on each
                // call.
                return null;
            }

            // The 1 x 1 bitmap only supplies a Graphics object to measure with.
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                // The size is rounded up to whole pixels. For example, 10.2 x 15.6 becomes 11 x
                // 16.
                var size = Size.Ceiling(graphics.MeasureString(txt, font));
                // Quarter turns swap width and height, so 40 x 12 becomes 12 x 40. Half turns and
                // plain flips keep the size.
                bool turned = rotate == RotateFlipType.Rotate90FlipNone || rotate == RotateFlipType.Rotate270FlipNone ||
                              rotate == RotateFlipType.Rotate90FlipX || rotate == RotateFlipType.Rotate270FlipX;
                return new TextureBase(turned ? new Size(size.Height, size.Width) : size);
            }
        }

        public TextureBase GetOrCreate(EyeshotEditor editor, string text, Font textFont, Color textColor, Color fillColor, ContentAlignment textAlign, RotateFlipType rotateFlip, float angle = 0)
        {
            var key = Tuple.Create(text, textFont, textColor, fillColor, textAlign, rotateFlip, angle);
            if (!cache.TryGetValue(key, out var texture))
            {
                texture = CreateTexture(editor, text, textFont, textColor, fillColor, textAlign, rotateFlip, angle);
                if (texture != null)
                {
                    cache[key] = texture;
                }
            }

            return texture;
        }

        public void Dispose() => EmptyCache();
    }
}
