/*
 * Writes the spring and support definition tables, one row per definition in the model's input.
 * Both use eight equal-weight columns: label, three translations, three rotations and whether the
 * definition is used. Springs show stiffness values with unit symbols under a three-row header.
 * Supports show free or fixed text per direction under a two-row header.
 */
using ReportFramework;
using Pagination;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units.Formatters;

namespace SpringSupportTables
{
	#region PART III.9 - PAGES WITH TABLES - DATA AND RESULT TABLES
	
	internal sealed class SpringTable : WallTableBase
	{
		public SpringTable(WallReportingModel model)
			: base(model) { }

		public override void WriteTable(DocumentBuilder2 builder)
		{
			// Equal weights give each of the eight columns the same share, and the table is then
			// set to 100 percent width.
			var cols = new ColumnWidths(new double[] { 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d });
			using TableWriter comp = builder.CreateComponent(3, cols.GetWidths());

			TableLayout.SetWidthPercent(comp, 100f);
			CreateHeader(comp);
			CreateCells(comp);
			// Column indices 0, 3 and 6 are the last columns of the label, translation and
			// rotation groups.
			comp.AddVerticalBorders(DocumentStyles.DefaultBorderWidth, 0, 3, 6);
		}

		/// <summary>
		/// The header has three rows. The first holds group titles: an empty cell, two three-column
		/// merged cells and an empty cell, eight columns in all. Then come the column labels and
		/// the unit symbols; the 3 passed to CreateComponent matches these three rows.
		/// </summary>
		private void CreateHeader(TableWriter comp)
		{
			comp.AddRow(Aspose.Words.ParagraphAlignment.Right);
			comp.AddSubCell(string.Empty);
			comp.AddMergedCell(3, Aspose.Words.ParagraphAlignment.Center, Strings.StringTranslations);
			comp.AddMergedCell(3, Aspose.Words.ParagraphAlignment.Center, Strings.StringRotations);
			comp.AddSubCell(string.Empty);

			comp.AddCell(Strings.StringLabel, Strings.StringTranslationDx, Strings.StringTranslationDy,
				Strings.StringTranslationDz, Strings.StringRx, Strings.StringRy, Strings.StringRz, Strings.StringUsed);

			string displacementSymbol = UnitsMetadata.SpringLinearStiffnessSymbol.Symbol;
			string rotationalSymbol = UnitsMetadata.SpringRotationalStiffnessSymbol.Symbol;
			comp.AddCell("", displacementSymbol, displacementSymbol, displacementSymbol, rotationalSymbol, rotationalSymbol, rotationalSymbol, "");
		}

		private void CreateCells(TableWriter comp)
		{
			IUnitValueFormatter displacementFormatter = UnitsMetadata.SpringLinearStiffnessFormatter;
			IUnitValueFormatter rotationalFormatter = UnitsMetadata.SpringRotationalStiffnessFormatter;

			foreach (var springDefinition in Model.Input.SpringDefinitions)
			{
				// Labels are shortened by TruncateWideText before they are written.
				comp.AddSubCell(TruncateWideText(springDefinition.Label));
				comp.AddSubCell(displacementFormatter.CreateDisplayValue(springDefinition.Dx));
				comp.AddSubCell(displacementFormatter.CreateDisplayValue(springDefinition.Dy));
				comp.AddSubCell(displacementFormatter.CreateDisplayValue(springDefinition.Dz));
				comp.AddSubCell(rotationalFormatter.CreateDisplayValue(springDefinition.Rx));
				comp.AddSubCell(rotationalFormatter.CreateDisplayValue(springDefinition.Ry));
				comp.AddSubCell(rotationalFormatter.CreateDisplayValue(springDefinition.Rz));
				// The Used column is derived from the model's assigned springs and the
				// definition's label.
				comp.AddSubCell(YesNoText(Model.AssignedDefinitions.Springs, springDefinition.Label));
			}
		}
	}


	internal sealed class SupportTable : WallTableBase
	{
		public SupportTable(WallReportingModel model)
			: base(model) { }

		public override void WriteTable(DocumentBuilder2 builder)
		{
			var cols = new ColumnWidths(new double[] { 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d });
			using TableWriter comp = builder.CreateComponent(2, cols.GetWidths());
			// There are two header rows here, because supports have no unit row.
			comp.NumberOfBoldHeaderRows = 2;

			TableLayout.SetWidthPercent(comp, 100f);
			CreateHeader(comp);
			CreateCells(comp);
			comp.AddVerticalBorders(DocumentStyles.DefaultBorderWidth, 0, 3, 6);
		}

		private void CreateHeader(TableWriter comp)
		{
			comp.AddRow(Aspose.Words.ParagraphAlignment.Right);
			comp.AddSubCell(string.Empty);
			comp.AddMergedCell(3, Aspose.Words.ParagraphAlignment.Center, Strings.StringTranslations);
			comp.AddMergedCell(3, Aspose.Words.ParagraphAlignment.Center, Strings.StringRotations);
			comp.AddSubCell(string.Empty);

			comp.AddCell(Strings.StringLabel, Strings.StringTranslationDx, Strings.StringTranslationDy,
				Strings.StringTranslationDz, Strings.StringRx, Strings.StringRy, Strings.StringRz, Strings.StringUsed);
		}

		private void CreateCells(TableWriter comp)
		{
			// Each support writes eight sub-cells to match the eight columns. Each direction shows
			// free or fixed text instead of a numeric value.
			foreach (var supportDefinition in Model.Input.SupportDefinitions)
			{
				comp.AddSubCell(TruncateWideText(supportDefinition.Label));
				comp.AddSubCell(FreeOrFixedText(supportDefinition.Dx));
				comp.AddSubCell(FreeOrFixedText(supportDefinition.Dy));
				comp.AddSubCell(FreeOrFixedText(supportDefinition.Dz));
				comp.AddSubCell(FreeOrFixedText(supportDefinition.Rx));
				comp.AddSubCell(FreeOrFixedText(supportDefinition.Ry));
				comp.AddSubCell(FreeOrFixedText(supportDefinition.Rz));
				comp.AddSubCell(YesNoText(Model.AssignedDefinitions.Supports, supportDefinition.Label));
			}
		}
	}
	#endregion
}
