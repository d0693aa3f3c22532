/*
 * Names for layers, styles and patterns. Each property returns a fixed string literal, so every
 * read yields the same text, and a rename changes the name everywhere it is read.
 */
namespace Palettes
{
    internal static class LayerNames
    {
        /// <summary>
        /// The grid label style and the grid line pattern names do not end in "Layer", unlike the
        /// layer entries around them.
        /// </summary>
        public static string GridLayer => "GridLayer";
        public static string GridLabelAndDimensionStyle => "GridLabelAndDimensionStyle";
        public static string DimensionsLayer => "DimensionsLayer";
        public static string GridLabelsLayer => "GridLabelsLayer";
        public static string GridLinePattern => "GridLinePattern";
        public static string ColumnsLayer => "ColumnsLayer";
        public static string ColumnsTextLayer => "ColumnsTextLayer";
        public static string SlabsLayer => "SlabsLayer";
        public static string SlabsTextLayer => "SlabsTextLayer";
        /// <summary>
        /// From here on, the returned text drops the "Layer" suffix for point, linear, area and
        /// linear area loads and for nodes, so search by value rather than by property name.
        /// </summary>
        public static string PointLoadsLayer => "PointLoads";
        public static string LinearLoadsLayer => "LinearLoads";
        public static string AreaLoadsLayer => "AreaLoads";
        public static string LinearAreaLoadsLayer => "LinearAreaLoads";
        public static string NodesLayer => "Nodes";
        public static string PilesLayer => "PilesLayer";
        public static string ExtrudeLayer => "ExtrudeLayer";
        public static string RestraintsLayer => "RestraintsLayer";
        public static string AnalyticalModelLayer => "AnalyticalModelLayer";
        public static string DynamicDimensionsLayer => "DynamicDimensionsLayer";
        public static string ContoursLayer => "ContoursLayer";
        public static string CombinedContoursLayer => "CombinedContoursLayer";
        public static string TotalDimensionsLayer => "TotalDimensionsLayer";
        public static string StiffenersLayer => "StiffenersLayer";
        public static string DiagramsLayer => "DiagramsLayer";
    }
}
