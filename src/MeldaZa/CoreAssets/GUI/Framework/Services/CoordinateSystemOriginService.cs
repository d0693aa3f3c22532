/*
 * Draws a small x/y axis cross at the scene origin, with "x" and "y" labels, and keeps it the same
 * size on screen as the camera moves. Configure stores the editor control and the factory and
 * subscribes to camera changes; Configure must be called first, or Show does nothing. Show creates
 * one multiline and two text drawing results on first use, restores their colour, adds them to the
 * view and lays them out. Each camera change lays them out again without adding them to the view.
 * Hide does not remove anything; it only makes the three results transparent.
 */
using System.Windows.Media;
using CoreUtilities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Localizer;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    public sealed class CoordinateSystemOriginService : ICoordinateSystemOriginService
    {
        private const double CoordinateSystemOriginRadius = 1.0;
        private const double CoordinateSystemOriginFontSize = 14;
        /// <summary>
        /// On-screen length of the axis cross, passed to the scaling helper to get the current
        /// scene length.
        /// </summary>
        private const double CoordinateSystemOriginArrowLength = 25.0;
        /// <summary>
        /// Every point of the cross and of both labels uses this same z value.
        /// </summary>
        private const double ConstZOffset = 0.002;
        private static readonly Color CoordinateSystemOriginColor = Colors.Black;
        private IDrawingResultsFactory drawingResultsFactory;
        private IModelEditorControl modelEditorControl;
        private bool isConfigured;
        /// <summary>
        /// Created once on first redraw and reused afterwards, together with the two text results
        /// below.
        /// </summary>
        private IMultilineDrawingResult multilineDrawingResult;
        private ITextDrawingResult horizontalTextDrawingResult;
        private ITextDrawingResult verticalTextDrawingResult;

        public void Configure(IModelEditorControl newModelEditorControl, IDrawingResultsFactory newDrawingResultsFactory)
        {
            Guard.RequireNotNull(newModelEditorControl, nameof(newModelEditorControl), Component.GUIFramework, "{5811D9F1-13B0-456A-803C-006A40DD029F}");
            Guard.RequireNotNull(newDrawingResultsFactory, nameof(newDrawingResultsFactory), Component.GUIFramework, "{E6803146-B28A-4F02-ACB6-48BB098E1549}");

            modelEditorControl = newModelEditorControl;
            drawingResultsFactory = newDrawingResultsFactory;

            // The flag is set before subscribing, so the first camera change after Configure
            // already redraws.
            isConfigured = true;
            modelEditorControl.CameraChanged += ModelEditorControl_CameraChanged;
        }

        public void Show()
        {
            if (!isConfigured)
            {
                return;
            }

            // True adds the results to the view; camera-change redraws pass false so they are not
            // added again.
            MyRedrawCoordinateSystemOrigin(true);
        }

        public void Hide()
        {
            // The text results are always created together with the multiline, so checking the
            // multiline alone is enough; before the first redraw there is nothing to hide.
            if (multilineDrawingResult != null)
            {
                // Transparent colours hide the results while they stay in the view; Show puts the
                // real colour back.
                multilineDrawingResult.LineColor = Colors.Transparent;
                horizontalTextDrawingResult.TextColor = Colors.Transparent;
                verticalTextDrawingResult.TextColor = Colors.Transparent;
            }
        }


        private void ModelEditorControl_CameraChanged(object sender, System.EventArgs e)
        {
            if (isConfigured)
            {
                // A camera change before Show still creates and positions the results, but does
                // not add them to the view.
                MyRedrawCoordinateSystemOrigin(false);
            }
        }

        private void MyRedrawCoordinateSystemOrigin(bool canAddToView)
        {
            // Lazy creation: the factory is only touched once, on whichever redraw comes first.
            if (multilineDrawingResult == null)
            {
                multilineDrawingResult = drawingResultsFactory.CreateMultilineDrawingResult();
                multilineDrawingResult.LineColor = CoordinateSystemOriginColor;

                horizontalTextDrawingResult = drawingResultsFactory.CreateTextDrawingResult();
                horizontalTextDrawingResult.TextColor = CoordinateSystemOriginColor;

                verticalTextDrawingResult = drawingResultsFactory.CreateTextDrawingResult();
                verticalTextDrawingResult.TextColor = CoordinateSystemOriginColor;

                horizontalTextDrawingResult.Text = Strings.StringXLowercase;  
                verticalTextDrawingResult.Text = Strings.StringYLowercase;
            }

            if (canAddToView)
            {
                // The colours are reset here because an earlier Hide may have left them
                // transparent.
                multilineDrawingResult.LineColor = CoordinateSystemOriginColor;
                horizontalTextDrawingResult.TextColor = CoordinateSystemOriginColor;
                verticalTextDrawingResult.TextColor = CoordinateSystemOriginColor;

                modelEditorControl.AddToView(multilineDrawingResult);
                modelEditorControl.AddToView(horizontalTextDrawingResult);
                modelEditorControl.AddToView(verticalTextDrawingResult);
            }

            MyGenerateMultiline();
        }

        private void MyGenerateMultiline()
        {
            // Converts the fixed on-screen length of 25 at the origin into a length for the
            // current camera; when no value comes back, nothing is moved or resized.
            var radius = VisualToScreenHelper.ScaleRadiusToRemainFixedSizeOnscreen(modelEditorControl, multilineDrawingResult, new Point3D(0.0, 0.0, ConstZOffset), CoordinateSystemOriginArrowLength);
            if (!radius.HasValue)
            {
                return;
            }
            var resultRadius = radius.Value;

            // The first two points span the x axis and the last two span the y axis; with
            // resultRadius 10 they reach from -4 to 6 on each axis.
            multilineDrawingResult.Positions = new[]
            {
                new Point3D(-0.4 * resultRadius, 0.0, ConstZOffset),
                new Point3D(0.6 * resultRadius, 0.0, ConstZOffset),
                new Point3D(0.0, -0.4 * resultRadius, ConstZOffset),
                new Point3D(0.0, 0.6 * resultRadius, ConstZOffset)
            };

            // Labels sit just past the ends of the axes; with resultRadius 10, "x" is at (7, 3)
            // and "y" at (-1, 12).
            horizontalTextDrawingResult.Position = new Point3D(0.7 * resultRadius, 0.3 * resultRadius, ConstZOffset);
            verticalTextDrawingResult.Position = new Point3D(-0.1 * resultRadius, 1.2 * resultRadius, ConstZOffset);

            // When resultRadius is NaN, the positions above are still assigned, but thickness and
            // font sizes keep their previous values.
            if (!double.IsNaN(resultRadius))
            {
                multilineDrawingResult.LineThickness = 1;
                // The font size is scaled in the same way as the axis length, so the 14-unit text
                // keeps a steady on-screen size.
                horizontalTextDrawingResult.FontSize = VisualToScreenHelper.ScaleRadiusToRemainFixedSizeOnscreen(
                        modelEditorControl,
                        horizontalTextDrawingResult,
                        new Point3D(0.0, 0.0, ConstZOffset),
                        CoordinateSystemOriginFontSize)
                    .Value;
                verticalTextDrawingResult.FontSize = VisualToScreenHelper.ScaleRadiusToRemainFixedSizeOnscreen(
                        modelEditorControl,
                        verticalTextDrawingResult,
                        new Point3D(0.0, 0.0, ConstZOffset),
                        CoordinateSystemOriginFontSize)
                    .Value;

            }
        }

    }
}
