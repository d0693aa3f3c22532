/*
 * Draws a text label beside each linear object in the wall render data, with the text chosen by
 * the stiffener text category the options select. Render gets the text from GetStiffenerLabel,
 * which reads fields of the definition that GetStiffenerDefinition finds. It then places the text
 * at the object's screen midpoint, rotated for vertical objects and upright for horizontal ones.
 * When the object also has a support label, the text is realigned and moved along the object by a
 * distance scaled by the restraints size.
 */
using devDept.Eyeshot;
using devDept.Geometry;
using devDept.Graphics;
using Palettes;
using PointComparison;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.PointLoads;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.UniformAreaLoads;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using System;
using System.Drawing;
using Converter = MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Converter;

namespace NodeLabelsRendering
{
    /// <summary>
    /// Makes the rendering of Stiffeners' labels
    /// </summary>
    internal sealed class StiffenerLabelsRenderHelper : WallLabelsRenderHelperBase
    {
        /// <summary>
        /// Creates a new instance of <see cref="StiffenerLabelsRenderHelper" />
        /// </summary>
        public StiffenerLabelsRenderHelper(RenderContext2 modelContext) : base(modelContext) { }

        /// <inheritdoc/>
        public override void Render()
        {
            // Color, font and width are read before the visibility checks, so they are computed
            // even when nothing is drawn.
            var textColor = LayoutHelper.ToDrawingColor(ModelContext.GeneralSettings.LabelsColor);
            var font = FontsCache.GetOrCreate(DrawingConstants.DefaultDisplayFontName,
                (float)ModelContext.GeneralSettings.LabelsSize);
            var sizePixels = LoadRenderExtensions.StiffenerPixelWidth(ModelContext);
            if (!Options.ShowStiffeners || !Options.ShowStiffenerLabels
                || IsDeformedContourShown || IsExtrudeOrMeshOrResults)
                return;
            
            // Objects are not culled to the viewport; every object with a non-blank label is
            // drawn.
            foreach (var linearObject in ModelContext.WallRenderData.LinearObjects)
            {
                string linearObjectLabel = GetStiffenerLabel(linearObject, Options.SelectedStiffenerTextCategory);
                if (String.IsNullOrWhiteSpace(linearObjectLabel))
                    continue;
                
                var linearObjectPoint = Editor.WorldToScreen(Converter.ConvertD3D(DefinitionsHelper.GetMidPoint(linearObject)));
                var assignments = linearObject.Assignments;
                // Objects that are neither vertical nor horizontal get no label.
                if (DefinitionsHelper.IsVertical(linearObject))
                {
                    var textRotation = RotateFlipType.Rotate90FlipX;
                    var textAlign = ContentAlignment.MiddleRight;
                    // Moves the anchor left by half the stiffener's pixel width, from its
                    // centerline to its edge.
                    linearObjectPoint.X -= sizePixels / 2;
                    if (!String.IsNullOrWhiteSpace(assignments?.SupportLabel))
                    {
                        textAlign = ContentAlignment.BottomRight;
                        // The shift is 30 px at a restraints size of 100 and scales linearly, so a
                        // size of 50 gives 15 px.
                        linearObjectPoint.Y += 30.0 * Options.RestraintsSize / 100.0;
                    }
                    Editor.DrawTextExt((int)linearObjectPoint.X, (int)linearObjectPoint.Y,
                        linearObjectLabel, font, textColor, Color.Transparent,
                        textAlign, textRotation);
                }
                else if (DefinitionsHelper.IsHorizontal(linearObject))
                {
                    var textAlign = ContentAlignment.BottomCenter;
                    if (!String.IsNullOrWhiteSpace(assignments?.SupportLabel))
                    {
                        textAlign = ContentAlignment.BottomLeft;
                        // The same rule of 30 px at a restraints size of 100 as for vertical
                        // objects, applied along X.
                        linearObjectPoint.X += 30.0 * Options.RestraintsSize / 100.0;
                    }
                    // Adds half the stiffener's pixel width to Y, moving the anchor off the
                    // object's centerline.
                    linearObjectPoint.Y += sizePixels / 2;
                    Editor.DrawTextExt((int)linearObjectPoint.X, (int)linearObjectPoint.Y,
                        linearObjectLabel, font, textColor, Color.Transparent, textAlign);
                }
            }
        }

        /// <summary>
        /// Get the label text of the provided linear object for the selected category
        /// </summary>
        /// <param name="linearObject">The linear object of which to retrieve the label</param>
        /// <param name="category">The selected label category</param>
        string GetStiffenerLabel(ILinearObject linearObject, TextCategory category)
        {
            if (linearObject == null)
                return string.Empty;

            // The definition is looked up before the switch, even for categories that do not use
            // it.
            var definition = GetStiffenerDefinition(linearObject);
            switch (category)
            {
                // An unknown category value throws rather than returning text.
                default:
                    throw new ArgumentOutOfRangeException(nameof(category), category, null);
                case TextCategory.Label:
                    // Definition-based categories return null when no definition is found, and
                    // Render treats that like a blank label and skips the object.
                    return definition?.Label;
                case TextCategory.Id:
                    // The Id form is the letter S followed by the assignments' id, for example
                    // S12.
                    return string.Format($"S{linearObject.Assignments.Id}");
                case TextCategory.Backup1:
                case TextCategory.Backup2:
                case TextCategory.Backup3:
                    return string.Empty;
                case TextCategory.Concrete:
                    return definition?.ConcreteLabel;
                case TextCategory.Reinforcement:
                    return definition?.ReinforcementLabel;
                case TextCategory.DesignCriteria:
                    return definition?.DesignCriteriaLabel;
                case TextCategory.CrackingCoefficient:
                    return definition?.CrackingCoefficientsLabel;
            }
        }

        /// <summary>
        /// Get the assigned stiffener definition to the provided linear object
        /// </summary>
        private IStiffenerDefinition GetStiffenerDefinition(ILinearObject linearObject)
        {
            if (linearObject == null)
                throw new ArgumentNullException(nameof(linearObject));
            IStiffenerDefinition stiffenerDefinition;
            // A temporary assignment keyed by the object itself takes precedence over the stored
            // stiffener label.
            ModelContext.TemporaryAssignments.StiffenerAssignments.TryGetValue(linearObject, out stiffenerDefinition);
            if (stiffenerDefinition != null)
            {
                return stiffenerDefinition;
            }
            // Without a stored label there is no key to look up, so no definition is returned.
            if (String.IsNullOrWhiteSpace(linearObject.Assignments?.StiffenerLabel))
                return null;
            // The stored label is the key into the model's stiffener definitions; if no entry
            // matches, the method returns null.
            ModelContext.Definitions.Stiffeners.TryGetValue(linearObject.Assignments.StiffenerLabel, out stiffenerDefinition);
            return stiffenerDefinition;
        }
    }
}
