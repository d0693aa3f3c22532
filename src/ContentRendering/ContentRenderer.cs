using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Tabular.TelerikGrid;
using TextReportInternals;

namespace ContentRendering
{
    /// <summary>
    /// Shows the table of one report option in the results explorer; the text converter turns
    /// the report markup into the grid's text.
    /// </summary>
    public sealed class ContentRenderer
    {
        private TelerikGridRenderer gridRenderer;
        private IReadOnlyList<GridTable> lastTables;
        private int tabularReportDefinitionLookup;

        public ContentRenderer(Option option, Deformatter deformatter, object view)
        {
            Option = option;
            Deformatter = deformatter;
            View = view;
        }

        public Option Option { get; }

        public Deformatter Deformatter { get; }

        /// <summary>The view the table is shown in; null until the explorer shows it.</summary>
        public object View { get; set; }

        /// <summary>The tables are to be collected and shown again.</summary>
        public bool RequiresRefresh { get; set; } = true;

        /// <summary>The grid the tables are shown in.</summary>
        public TelerikGridRenderer GridRenderer => gridRenderer ?? (gridRenderer = new TelerikGridRenderer(Deformatter));

        /// <summary>The title of the shown table.</summary>
        public string Title { get; private set; }

        /// <summary>Another model (by its key) makes the shown tables outdated.</summary>
        public void UpdateTabularReportDefinitionLookup(int modelKey)
        {
            if (modelKey != tabularReportDefinitionLookup)
            {
                tabularReportDefinitionLookup = modelKey;
                RequiresRefresh = true;
            }
        }

        /// <summary>
        /// Takes the tables the builder collected; in Render mode (application thread) shows them
        /// when they are new or nothing is shown.
        /// </summary>
        public void RenderContent(GridRendererBase builder)
        {
            if (builder != null && builder.Tables.Count > 0)
            {
                lastTables = builder.Tables.ToList();
            }
            if (GridRenderer.RenderMode != RenderMode.Render)
            {
                return;
            }
            if ((RequiresRefresh || GridRenderer.IsEmpty) && lastTables != null)
            {
                GridRenderer.Show(lastTables);
                RequiresRefresh = false;
            }
            Title = lastTables?.FirstOrDefault()?.Title ?? Option?.BookmarkName;
            View = GridRenderer.View;
        }

        /// <summary>Keeps the tables within the available width.</summary>
        public void AdjustColumnWidth(double availableWidth)
        {
            GridRenderer.AdjustColumnWidth(availableWidth);
        }
    }
}
