/*
 * Turns report text into plain spelled-out names for tabular export.
 */
#region Using Directives
#endregion Using Directives

namespace App.Reporting.Tabular
{ 
	internal sealed class SymbolNormalizer : TextReportInternals.Deformatter
	{
		public string Format(string text)
		{
			SymbolNormalizer.TextCleaner cleaner = new SymbolNormalizer.TextCleaner();
			// The entity converter runs first, then the replacements in order. Longer keys must
			// come before their prefixes: "γf" has to be replaced before "γ", or it would come out
			// as "Gammaf" instead of "GammaF". The same holds for "ɛt" before "ɛ". The characters
			// ε and ɛ are distinct code points, so each has its own replacement.
			return cleaner.ConvertText(text).Replace("&lt;", "<").Replace("&gt;", ">").Replace("ɛt", "EpsilonT").Replace("ε", "Epsilon").Replace("ɛ", "Epsilon").Replace("ɸ", "Phi").Replace("Φ", "Phi").Replace("γf", "GammaF").Replace("γv", "GammaV").Replace("γ", "Gamma").Replace("α", "Alpha").Replace("β", "Beta").Replace("d’", "dprime").Replace("A’s", "AsPrime").Replace(ReportHelpers.HtmlSymbols.NonBreakingSpace, " ").Replace("²", "^2").Replace("ν", "nu").Replace("³", "^3").Replace("Ø Vcx", "phi (Vcx)").Replace("Ø Vcz", "phi (Vcz)");
		}

		private sealed class TextCleaner : TextReportInternals.EntityTextConverter
		{
		}
	}
}
