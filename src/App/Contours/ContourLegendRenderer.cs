/*
 * Draws a contour legend in the lower-left corner of the active viewport: a column of colored
 * swatches, one per legend item, with value labels beside them. It draws nothing unless the
 * editor's contour data is a ContourLegend, the project has at least one shape, and contour
 * display is switched on. The swatches are drawn in one pass under a pushed blend state and
 * shader. Those are popped before a second pass draws the text, using the swatch tops saved during
 * the first pass.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ContourEngine;
using Palettes;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.Products.Wall.Viewports.Rendering;
using SystemDrawing = System.Drawing;

namespace App.Contours
{
    internal sealed class ContourLegendRenderer : BaseCoreRenderer
    {
        public override void RenderOverlay()
        {
            base.RenderOverlay();
            var context = EditorContext.Contours.Data as ContourLegend;
            if (context == null || !Project.Model.Shapes.Any())
            {
                return;
            }

            if (!RenderOptions.ShowContours)
            {
                return;
            }

            int height = Editor.ActiveViewport.Size.Height;
            // Screenshots get larger swatches (20x36) than the on-screen legend (12x24).
            SystemDrawing.Size size = EditorContext.IsGeneratingScreenshot ? new SystemDrawing.Size(20, 36) : new SystemDrawing.Size(12, 24);
            int legendBottom = height - 27;
            int left = 11;
            int spacing = 1;
            // Labels start 5 pixels to the right of the swatch column.
            int textLeft = 11 + size.Width + 5;
            SystemDrawing.Font font = FontsCache.GetOrCreate(DrawingConstants.DefaultDisplayFontName, (float)EditorContext.Settings.GeneralSettings.LabelsSize);
            Context.PushBlendState();
            Context.SetState((devDept.Graphics.blendStateType)1343);
            Context.PushShader();
            Context.SetShader((devDept.Graphics.shaderType)5, null, true);
            Context.SetLineSizeExt(1f);
            var itemTops = new List<int>();
            for (int i = 0; i < context.LegendItems.Count; i++)
            {
                var item = context.LegendItems[i];
                // Swatches stack upward from legendBottom, with index 0 lowest. With 12x24
                // swatches and a spacing of 1, each step is 25, so item 0's top is legendBottom -
                // 25 and item 1's top is legendBottom - 50.
                int top = legendBottom - ((i + 1) * (size.Height + spacing));
                var rect = new SystemDrawing.RectangleF(left, top, size.Width, size.Height);
                itemTops.Add(top);
                Render(rect, item.Color);
            }

            // Pops in reverse order of the pushes, so the text below is drawn with the state that
            // was in place before the swatches.
            Context.PopShader();
            Context.PopBlendState();
            for (int i = 0; i < context.LegendItems.Count; i++)
            {
                var item = context.LegendItems[i];
                int top = itemTops[i];
                Editor.DrawTextExt(textLeft, top, item.MinText, font, DrawingConstants.TextColor, Color.Transparent, SystemDrawing.ContentAlignment.MiddleLeft, SystemDrawing.RotateFlipType.Rotate180FlipX, false);
                // Only the lowest item also gets its MaxText. It is placed at legendBottom, one
                // step below its MinText, so the column ends with one extra label under the bottom
                // swatch.
                if (i == 0)
                {
                    top = legendBottom - (i * (size.Height + spacing));
                    Editor.DrawTextExt(textLeft, top, item.MaxText, font, DrawingConstants.TextColor, Color.Transparent, SystemDrawing.ContentAlignment.MiddleLeft, SystemDrawing.RotateFlipType.Rotate180FlipX, false);
                }
            }
        }

        /// <summary>
        /// Sets the current color, then draws the rectangle as a quad in that color.
        /// </summary>
        private void Render(SystemDrawing.RectangleF rect, Color color)
        {
            Context.SetColorWireframe(color, false);
            Context.DrawQuad(rect);
        }
    }
}
