/*
 * Holds two static lookup tables from a scope to the render flags that scope needs, filled once in
 * the static constructor. GetScopeOptions feeds DisplayOptionApplier, which forces each listed
 * flag on; for example, ScopeType.PointLoads gives ShowNodes and ShowPointLoads. Both getters fall
 * back to a new empty list, so an unlisted scope forces nothing.
 */
using Palettes;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.ViewModels.DisplayOptions;
using System.Collections.Generic;

namespace Wall.Editor.DisplayOptions
{
    internal static class ScopeOptionTable
    {
        /// <summary>
        /// Has entries only for Execute and Contours. Contours lists the same load and restraint
        /// flags as Execute, plus ShowPlates.
        /// </summary>
        public static Dictionary<ScopeType, List<RenderContextKey>> ContourScopeOptions;
        public static Dictionary<ScopeType, List<RenderContextKey>> ScopeOptions;

        public static List<RenderContextKey> GetScopeOptions(ScopeType scopeType)
        {
            List<RenderContextKey> result; 
            // Returns the table's own list instance, so a caller that changes it changes the table
            // for every later lookup. ScopeType.Contours has no entry here and yields a fresh
            // empty list.
            var wasFound = ScopeOptions.TryGetValue(scopeType, out result);
            return wasFound ? result : new List<RenderContextKey>();
        }

        public static List<RenderContextKey> GetContourOptions(ScopeType rendersToDelete)
        {
            // A null result from the lookup is replaced by a new empty list.
            var result = DictionaryExtensions.GetValue(ContourScopeOptions, rendersToDelete);
            return result ?? new List<RenderContextKey>();
        }

        /// <summary>
        /// Every key listed here is one of the twelve that the mapper's switches handle, so
        /// applying any scope avoids their ArgumentOutOfRangeException; a new key must be added
        /// there too. The initializers use Add, so a repeated scope would fail type initialization.
        /// </summary>
        static ScopeOptionTable()
        {
            ContourScopeOptions = new Dictionary<ScopeType, List<RenderContextKey>>
            {
                { ScopeType.Execute, NewDefaultOptionsList(RenderContextKey.ShowUniformAreaLoads,
                                                           RenderContextKey.ShowPointLoads,
                                                           RenderContextKey.ShowSupports,
                                                           RenderContextKey.ShowSprings)  },
                { ScopeType.Contours, NewDefaultOptionsList(RenderContextKey.ShowUniformAreaLoads,
                                                            RenderContextKey.ShowPointLoads,
                                                            RenderContextKey.ShowSupports,
                                                            RenderContextKey.ShowSprings,
                                                            RenderContextKey.ShowPlates)  }
            };

            ScopeOptions = new Dictionary<ScopeType, List<RenderContextKey>>()
            {
                { ScopeType.Grids, NewDefaultOptionsList(RenderContextKey.ShowGrid) },
                { ScopeType.Nodes, NewDefaultOptionsList(RenderContextKey.ShowNodes) },
                { ScopeType.Plates, NewDefaultOptionsList(RenderContextKey.ShowPlates) },
                { ScopeType.Stiffeners, NewDefaultOptionsList(RenderContextKey.ShowStiffeners) },
                { ScopeType.Execute, NewDefaultOptionsList(RenderContextKey.ShowPlates, RenderContextKey.ShowStiffeners) },
                { ScopeType.PointLoads, NewDefaultOptionsList(RenderContextKey.ShowNodes, RenderContextKey.ShowPointLoads) },
                { ScopeType.UniformAreaLoads, NewDefaultOptionsList(RenderContextKey.ShowPlates, RenderContextKey.ShowUniformAreaLoads) },
                { ScopeType.LinearLoads, NewDefaultOptionsList(RenderContextKey.ShowStiffeners, RenderContextKey.ShowUniformLinearLoads) },
                { ScopeType.LinearAreaLoads, NewDefaultOptionsList(RenderContextKey.ShowPlates, RenderContextKey.ShowLinearAreaLoads) },
                { ScopeType.NodalRestraints, NewDefaultOptionsList(RenderContextKey.ShowNodes, RenderContextKey.ShowSprings, RenderContextKey.ShowSupports) },
                { ScopeType.LinearRestraints, NewDefaultOptionsList(RenderContextKey.ShowStiffeners, RenderContextKey.ShowSprings, RenderContextKey.ShowSupports) },
            };
        }

        /// <summary>
        /// Copies the arguments into a new list, so each table entry owns its own list.
        /// </summary>
        private static List<RenderContextKey> NewDefaultOptionsList(params RenderContextKey[] defaultOptions)
        {
            return new List<RenderContextKey>(defaultOptions);
        }
    }
}
