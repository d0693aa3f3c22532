/*
 * Writes two input summary tables: project information (file, project, design code, units, date
 * and time) and the solver's analysis options. Both derive from WallTableBase. Each writes through
 * a TableWriter that the builder creates and that is disposed at the end of WriteTable, reading
 * only the model's input and general info.
 */
using App.UnitDisplay;
using ReportFramework;
using Formatting;
using Pagination;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.Solver;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using System;

namespace ProjectInfoTables
{
	#region PART III.9 - PAGES WITH TABLES - INPUT - GENERAL PARAMETERS
	internal sealed class ProjectInfoTable : WallTableBase
	{
		public ProjectInfoTable(WallReportingModel model)
			: base(model) { }
		public override void WriteTable(DocumentBuilder2 builder)
		{
			var localization = new DefaultLocalization();
			// Design code and unit system become display text by indexing DefaultLocalization's
			// available code and unit tables with the model's values.
			string designCode = localization.AvailableDesignCodes[Model.Input.ModelInfo.DesignCode];
			string units = localization.AvailableUnitSystems[Model.Input.ModelInfo.UnitSystem];

			DateTime dt = Model.Input.ModelInfo.Date;
			// The short date and time strings follow the current culture's format.
			string dateAsString = dt.ToShortDateString();
			string timeAsString = dt.ToShortTimeString();
			using TableWriter comp = builder.CreateComponent(0, new[] { 90d, 120d });

			DocumentStyles.ApplyTableStyle(comp);
			// Each field is written as an AddRow with Left alignment followed by its label, then
			// an AddRow with Right alignment followed by its value, in columns of 90 and 120
			// points.
			comp.AddRow(Aspose.Words.ParagraphAlignment.Left);
			comp.AddSubCell(Strings.StringFileName);
			comp.AddRow(Aspose.Words.ParagraphAlignment.Right);
			// A blank or missing file name falls back to the Untitled text. Otherwise only the
			// file name part of the path is shown, compacted to 50 characters.
			CellFormatting.AddConditionalCell(comp, !string.IsNullOrWhiteSpace(Model.GeneralInfo.FileName), LayoutHelper.CompactPath(Alphaleonis.Win32.Filesystem.Path.GetFileName(Model.GeneralInfo.FileName), 50), Strings.StringUntitled);

			comp.AddRow(Aspose.Words.ParagraphAlignment.Left);
			comp.AddSubCell(Strings.StringProject);
			comp.AddRow(Aspose.Words.ParagraphAlignment.Right);
			// A blank project prints "---". Otherwise the text is shortened with
			// TruncateWithEllipsis at 50.
			comp.AddSubCell(string.IsNullOrWhiteSpace(Model.Input.ModelInfo.Project) ? "---" : Model.Input.ModelInfo.Project.TruncateWithEllipsis(50));

			comp.AddRow(Aspose.Words.ParagraphAlignment.Left);
			comp.AddSubCell(Strings.StringCode);
			comp.AddRow(Aspose.Words.ParagraphAlignment.Right);
			comp.AddSubCell(designCode);

			comp.AddRow(Aspose.Words.ParagraphAlignment.Left);
			comp.AddSubCell(Strings.StringUnits);
			comp.AddRow(Aspose.Words.ParagraphAlignment.Right);
			comp.AddSubCell(units);
			comp.AddFiller();

			comp.AddRow(Aspose.Words.ParagraphAlignment.Left);
			comp.AddSubCell(Strings.StringDate);
			comp.AddRow(Aspose.Words.ParagraphAlignment.Right);
			comp.AddSubCell(dateAsString);

			comp.AddRow(Aspose.Words.ParagraphAlignment.Left);
			comp.AddSubCell(Strings.StringTime);
			comp.AddRow(Aspose.Words.ParagraphAlignment.Right);
			comp.AddSubCell(timeAsString);
		}
	}

	internal sealed class AnalysisOptionsTable : WallTableBase
	{
		public AnalysisOptionsTable(WallReportingModel model)
			: base(model) { }

		public override void WriteTable(DocumentBuilder2 builder)
		{
			// Three columns: option label (220), value (110) and a narrow unit column (30). Every
			// option writes exactly three sub-cells, with an empty string where it has no unit.
			var colsFit = new double[] { 220d, 110d, 30d };
			var colsOverflow = new double[] { 220d, 110d, 30d };
			using TableWriter comp = builder.CreateComponent(0, CellKindExtensions.IsStyledOrImageCell(builder) ? colsOverflow : colsFit);

			DocumentStyles.ApplyTableStyle(comp);
			comp.AddRow(Aspose.Words.ParagraphAlignment.Left, 0, 2);
			comp.AddRow(Aspose.Words.ParagraphAlignment.Right, 1);
			comp.AddSubCell(Strings.StringInclude2ndOrderEffects);
			comp.AddSubCell(Model.Input.SolverOptions.IncludeSecondOrderEffects ? Strings.StringYes : Strings.StringNo);
			comp.AddSubCell(string.Empty);

			comp.AddSubCell(Strings.StringCheckOutOfPlaneServiceDeflections);
			comp.AddSubCell(Model.Input.SolverOptions.MaxAllowedOutOfPlaneDeflectionType == MaxAllowedOutOfPlaneDeflectionType.Disabled ? Strings.StringNo : Strings.StringYes);
			comp.AddSubCell(string.Empty);

			comp.AddSubCell(Strings.StringMaximumPermissibleOutOfPlaneDeflections);
			double maxAllowedDisplacement = MaxAllowedDisplacementHelper.GetMaxAllowedDisplacement(Model.Input);
			// Both the value and its unit depend on the deflection check. The disabled case
			// supplies "---" and an empty unit; otherwise the cells get the allowed displacement
			// in display units and its symbol.
			CellFormatting.AddConditionalCell(comp, Model.Input.SolverOptions.MaxAllowedOutOfPlaneDeflectionType == MaxAllowedOutOfPlaneDeflectionType.Disabled, "---", UnitsMetadata.DisplacementTranslationFormatter.CreateDisplayValue(maxAllowedDisplacement));
			CellFormatting.AddConditionalCell(comp, Model.Input.SolverOptions.MaxAllowedOutOfPlaneDeflectionType == MaxAllowedOutOfPlaneDeflectionType.Disabled, string.Empty, UnitsMetadata.DisplacementTranslationSymbol.Symbol);

			comp.AddSubCell(Strings.StringCheckConcreteShearStrengthOfWallCrossSection);
			comp.AddSubCell(StringFromCheckConcreteShearStrength(Model.Input.SolverOptions.CheckConcreteShearStrength));
			comp.AddSubCell(string.Empty);
		}

		/// <summary>
		/// Maps the three concrete shear check modes to No, Yes (simplified) or Yes (detailed). Any
		/// other enum value throws ArgumentOutOfRangeException.
		/// </summary>
		private static string StringFromCheckConcreteShearStrength(CheckConcreteShearStrength value)
		{
			switch (value)
			{
				case CheckConcreteShearStrength.Disabled:
					return Strings.StringNo;
				case CheckConcreteShearStrength.SimplifiedEquation:
					return Strings.StringYesSimplifiedEquations;
				case CheckConcreteShearStrength.DetailedEquation:
					return Strings.StringYesDetailedEquations;
				default:
					throw new ArgumentOutOfRangeException(nameof(value), value, null);
			}
		}
	}

	#endregion
}
