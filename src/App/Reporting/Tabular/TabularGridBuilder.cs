/*
 * Adapts a shared grid renderer to one tabular wall report. The constructor checks its inputs,
 * passes the definition to SetDefinition and builds a column-width mapper from the report model.
 * The overrides then supply table reset and per-row widths to the base rendering flow.
 */
using System;
using System.Collections.Generic;
using TextReportInternals;
using ReportFramework;
using Formatting;
using ReportHelpers;
using ReportGeneration;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tabular;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Tabular.TelerikGrid;

namespace App.Reporting.Tabular
{
	internal sealed class TabularGridBuilder : GridRendererBase
	{
		private readonly WallTabularReportDefinition definition;

		private readonly ReporterSettings2 settings;

		private readonly IColumnMapper columnMapper;

		/// <summary>
		/// LoadedTables returns this same list, so callers see and can change it, and ResetTables
		/// empties it.
		/// </summary>
		private readonly List<TableSpecification> tables = new List<TableSpecification>();

		public List<TableSpecification> LoadedTables => tables;

		public TabularGridBuilder(TelerikGridRenderer gridRenderer, WallTabularReportDefinition definition, ReporterSettings2 settings)
			: base(gridRenderer)
		{
			if (gridRenderer == null)
			{
				throw new ArgumentNullException("gridRenderer");
			}
			this.definition = definition ?? throw new ArgumentNullException("definition");
			// Settings is stored without a null check, unlike the renderer and definition.
			this.settings = settings;
			SetDefinition(definition);
			// Widths come from definition.Model with reduceWidths turned on.
			columnMapper = new ColumnWidthProvider(definition.Model, reduceWidths: true);
		}

		protected override void ResetTables()
		{
			// Empties the local table list before the base reset runs.
			LoadedTables.Clear();
			base.ResetTables();
		}

		protected override int[] GetColumnWidths(GridRowData row)
		{
			return columnMapper.GetColumnWidths(row);
		}

		protected override void RenderGrid(GridRenderArgs args)
		{
			base.RenderGrid(args);
		}
	}
}
