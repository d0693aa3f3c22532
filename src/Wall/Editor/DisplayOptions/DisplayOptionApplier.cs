/*
 * Forces a scope's display flags on in a viewport's render options. Their earlier values are kept
 * in RenderOptionsCache, so the next call first puts them back, then forces the new scope's flags
 * and re-renders only if something changed.
 */
using System.Collections.Generic;
using CustomEntities;
using Palettes;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.ViewModels.DisplayOptions;

namespace Wall.Editor.DisplayOptions
{
    internal sealed class DisplayOptionApplier
    {
        public static void ApplyScopeOptions(WallRenderOptions viewportRenderOptions, IRenderTarget renderTarget, ScopeType scopeType, bool performDefaultRenderingIfDisplayOptionsChanged = true)
        {
            // The restore must come before the snapshot below, or the cache would record the
            // previous scope's forced values instead of the user's own.
            bool wereOptionsPreviouslyPermanent = ArePreviousRenderOptionsPermanent(viewportRenderOptions);

            bool optionChanged = false;

            // A scope missing from the table gives an empty list, which forces nothing and leaves
            // an empty cache for the next call to restore.
            List<RenderContextKey> renderOptions = ScopeOptionTable.GetScopeOptions(scopeType);
            
            Dictionary<RenderContextKey, bool> previousRenderOptionsState = DisplayOptionMapper.BuildOptionCache(viewportRenderOptions, renderOptions);
            viewportRenderOptions.RenderOptionsCache = previousRenderOptionsState;

            foreach(RenderContextKey renderOption in renderOptions)
            {
                // SetOptionIfChanged reports only real writes, so optionChanged stays false when
                // every listed flag was already on.
                bool changed = DisplayOptionMapper.SetOptionIfChanged(viewportRenderOptions, renderOption, true);
                optionChanged |= changed;
            }

            // Perform default rendering if anything has changed, and we want to perform it.
            if(!performDefaultRenderingIfDisplayOptionsChanged || (!wereOptionsPreviouslyPermanent && !optionChanged))
                return;

            ((ViewportRenderer)renderTarget).RenderView(true, false, true);
        }

        /// <summary>
        /// Writes every cached flag back and reports whether any write changed a value. It returns
        /// false when there is no cache yet, as on a viewport's first scope.
        /// </summary>
        private static bool ArePreviousRenderOptionsPermanent(WallRenderOptions viewportRenderOptions)
        {
            bool permanentOptionsChanged = false;
            if(viewportRenderOptions.RenderOptionsCache == null)
                return false;

            foreach(var previousDisplayOption in viewportRenderOptions.RenderOptionsCache)
            {
                var changed = DisplayOptionMapper.SetOptionIfChanged(viewportRenderOptions, previousDisplayOption.Key, previousDisplayOption.Value);
                permanentOptionsChanged |= changed;
            }

            return permanentOptionsChanged;
        }
    }
}
