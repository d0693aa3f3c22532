/*
 * Holds one output path per report format plus two flags. WallReportGenerator writes only the
 * formats whose path isn't blank.
 */
namespace ReportGeneration;

internal sealed class ReportSettings
{
	public string PdfReportPath { get; set; }
	public string DocReportPath { get; set; }
	public string XlsReportPath { get; set; }
	public string TxtReportPath { get; set; }
	public bool RenderXmlTestTags { get; set; }
	public string CsvReportPath { get; set; }
	public bool UseSimpleExcelSheetName { get; set; }
}
