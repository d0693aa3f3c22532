/*
 * Translates between RenderContextKey values, the boolean flags on WallRenderOptions and
 * display-option property names. SetOptionIfChanged reads a flag, writes it only when it differs
 * and reports whether it wrote, so callers can decide whether to re-render. BuildOptionCache
 * snapshots a list of flags into a dictionary. The read switch, the write switch and the name
 * switch each cover the same twelve flags and throw ArgumentOutOfRangeException for anything else,
 * so a new key must be added to all three.
 */
using System;
using Palettes;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Editor.Core.UI;
using System.Collections.Generic;

namespace Wall.Editor.DisplayOptions
{
    internal static class DisplayOptionMapper
    {
        /// <summary>
        /// Returns true only when a write happened. For example, with ShowGrid already true and
        /// enable true, it returns false and leaves the options untouched.
        /// </summary>
        public static bool SetOptionIfChanged(WallRenderOptions viewportRenderOptions, RenderContextKey forcedOption, bool enable)
        {
            if(WasRenderOptionEnabled(viewportRenderOptions, forcedOption) == enable)
                return false;

            SetRenderOption(viewportRenderOptions, forcedOption, enable);
            return true;
        }

        /// <summary>
        /// Matches by the option's RenderOptionProperty name. A name with no case in the mapping
        /// throws instead of returning false.
        /// </summary>
        public static bool IsDisplayOptionIncluded(DisplayOption displayOption, List<RenderContextKey> scopedRenderOptions)
        {
            // For example, a RenderOptionProperty of ShowGridLabels throws here, because that
            // property has no RenderContextKey case.
            var defaultRenderOption = MapDisplayOptionToDefaultRenderOption(displayOption); 
            return scopedRenderOptions.Contains(defaultRenderOption);
        }

        /// <summary>
        /// Keys are added in list order. A key listed twice makes Dictionary.Add throw
        /// ArgumentException, and an unsupported key throws from the read switch. The result holds
        /// plain bool copies, so later flag changes do not alter it.
        /// </summary>
        public static Dictionary<RenderContextKey, bool> BuildOptionCache(WallRenderOptions viewportRenderOptions, List<RenderContextKey> renderOptions)
        {
            var renderOptionsCache = new Dictionary<RenderContextKey, bool>();
            renderOptions.ForEach(renderPass => renderOptionsCache.Add(renderPass, WasRenderOptionEnabled(viewportRenderOptions, renderPass)));
            return renderOptionsCache;
        }

        /// <summary>
        /// Reads one flag. Its cases must match those of SetRenderOption, because
        /// SetOptionIfChanged calls both for the same key.
        /// </summary>
        private static bool WasRenderOptionEnabled(WallRenderOptions viewportRenderOptions, RenderContextKey forcedOption)
        {
            switch(forcedOption)
            {
                case RenderContextKey.ShowGrid:
                    return viewportRenderOptions.ShowGrid;

                case RenderContextKey.ShowNodes:
                    return viewportRenderOptions.ShowNodes;

                case RenderContextKey.ShowPlates:
                    return viewportRenderOptions.ShowPlates;

                case RenderContextKey.ShowStiffeners:
                    return viewportRenderOptions.ShowStiffeners;

                case RenderContextKey.ShowSupports:
                    return viewportRenderOptions.ShowSupports;

                case RenderContextKey.ShowSprings:
                    return viewportRenderOptions.ShowSprings;

                case RenderContextKey.ShowPointLoads:
                    return viewportRenderOptions.ShowPointLoads;

                case RenderContextKey.ShowUniformAreaLoads:
                    return viewportRenderOptions.ShowUniformAreaLoads;

                case RenderContextKey.ShowLinearAreaLoads:
                    return viewportRenderOptions.ShowLinearAreaLoads;

                case RenderContextKey.ShowUniformLinearLoads:
                    return viewportRenderOptions.ShowUniformLinearLoads;

                case RenderContextKey.ShowContours:
                    return viewportRenderOptions.ShowContours;

                case RenderContextKey.ShowDiagrams:
                    return viewportRenderOptions.ShowDiagrams;
            }

            throw new ArgumentOutOfRangeException(nameof(forcedOption));
        }

        /// <summary>
        /// Writes one flag. Any key outside the twelve cases reaches the default branch and throws
        /// before anything is written.
        /// </summary>
        private static void SetRenderOption(WallRenderOptions viewportRenderOptions, RenderContextKey forcedOption, bool enable)
        {
            switch(forcedOption)
            {
                case RenderContextKey.ShowGrid:
                    viewportRenderOptions.ShowGrid = enable;
                    break;

                case RenderContextKey.ShowNodes:
                    viewportRenderOptions.ShowNodes = enable;
                    break;

                case RenderContextKey.ShowPlates:
                    viewportRenderOptions.ShowPlates = enable;
                    break;

                case RenderContextKey.ShowStiffeners:
                    viewportRenderOptions.ShowStiffeners = enable;
                    break;

                case RenderContextKey.ShowSupports:
                    viewportRenderOptions.ShowSupports = enable;
                    break;

                case RenderContextKey.ShowSprings:
                    viewportRenderOptions.ShowSprings = enable;
                    break;

                case RenderContextKey.ShowPointLoads:
                    viewportRenderOptions.ShowPointLoads = enable;
                    break;

                case RenderContextKey.ShowUniformAreaLoads:
                    viewportRenderOptions.ShowUniformAreaLoads = enable;
                    break;

                case RenderContextKey.ShowLinearAreaLoads:
                    viewportRenderOptions.ShowLinearAreaLoads = enable;
                    break;

                case RenderContextKey.ShowUniformLinearLoads:
                    viewportRenderOptions.ShowUniformLinearLoads = enable;
                    break;

                case RenderContextKey.ShowContours:
                    viewportRenderOptions.ShowContours = enable;
                    break;

                case RenderContextKey.ShowDiagrams:
                    viewportRenderOptions.ShowDiagrams = enable;
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(forcedOption));
            }
        }

        /// <summary>
        /// Compares against nameof(WallRenderOptions.X), so a property rename keeps this mapping in
        /// step at compile time. The DisplayOption must still hold the exact property name,
        /// including case.
        /// </summary>
        private static RenderContextKey MapDisplayOptionToDefaultRenderOption(DisplayOption displayOption)
        {
            switch(displayOption.RenderOptionProperty)
            {
                case nameof(WallRenderOptions.ShowGrid):
                    return RenderContextKey.ShowGrid;

                case nameof(WallRenderOptions.ShowNodes):
                    return RenderContextKey.ShowNodes;

                case nameof(WallRenderOptions.ShowPlates):
                    return RenderContextKey.ShowPlates;

                case nameof(WallRenderOptions.ShowStiffeners):
                    return RenderContextKey.ShowStiffeners;

                case nameof(WallRenderOptions.ShowSupports):
                    return RenderContextKey.ShowSupports;

                case nameof(WallRenderOptions.ShowSprings):
                    return RenderContextKey.ShowSprings;

                case nameof(WallRenderOptions.ShowPointLoads):
                    return RenderContextKey.ShowPointLoads;

                case nameof(WallRenderOptions.ShowUniformAreaLoads):
                    return RenderContextKey.ShowUniformAreaLoads;

                case nameof(WallRenderOptions.ShowLinearAreaLoads):
                    return RenderContextKey.ShowLinearAreaLoads;

                case nameof(WallRenderOptions.ShowUniformLinearLoads):
                    return RenderContextKey.ShowUniformLinearLoads;

                case nameof(WallRenderOptions.ShowContours):
                    return RenderContextKey.ShowContours;

                case nameof(WallRenderOptions.ShowDiagrams):
                    return RenderContextKey.ShowDiagrams;
            }

            throw new ArgumentOutOfRangeException(nameof(displayOption));
        }
    }
}
