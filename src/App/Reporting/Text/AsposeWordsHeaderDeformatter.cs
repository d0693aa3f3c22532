/*
 * Turns marked-up report text into plain text. DeformatFacade creates a fresh DeformatRules for
 * each call. DeformatRules gives the base converter an entity map, a token hook that writes into
 * its output buffer, and GetResult to read that buffer. Deformat then runs literal,
 * case-insensitive word replacements over the text that Strip returns.
 */
using Aspose.Words;
using Aspose.Words.Fonts;
using System.Collections.Generic;
using Pagination;

namespace App.Reporting.Text {
	internal sealed class DeformatFacade : DeformatterBase {
		public string Deformat(string text) {
			// A new instance each call matters, because output is appended to and never cleared,
			// so a reused instance would carry text from earlier calls.
			var rules = new DeformatRules();
			return rules.Deformat(text);
		}
	}

	internal class DeformatRules : TextConverterBase {
		/// <summary>
		/// Maps entity names and the no-break space to plain names, handed to the base class
		/// through GetEntityMap.
		/// </summary>
		private static readonly Dictionary<string, string> symbolReplacements = new Dictionary<string, string> {
			["&Delta;"] = "Delta",
			["&delta;"] = "Delta",
			["&beta;"] = "Beta",
			["&epsilon;"] = "eps",
			["&Phi;s"] = "phi(s)",
			["&Phi;c"] = "phi(c)",
			["&Phi;"] = "phi",
			["&Psi;"] = "psi",
			["&sum;"] = "Sum",
			["&#x278;"] = "phi",
			["\u00A0"] = " "
		};
		/// <summary>
		/// Each replacement runs on the result of the one before. Because matching ignores case, a
		/// key such as "phik" still matches text that the "phi" entry has already turned into
		/// "Phik".
		/// </summary>
		private static readonly Dictionary<string, string> wordReplacements = new Dictionary<string, string> {
			["phi"] = "Phi",
			["epsu"] = "Eps_u",
			["epsyt"] = "Eps_yt",
			["epst"] = "eps_t",
			["epss"] = "eps_s",
			[" (phis)"] = ", phi(s)",
			[" (phic)"] = ", phi(c)",
			["(phis)"] = ", phi(s)",
			["(phic)"] = ", phi(c)",
			["phik"] = "phi(K)",
			["psitop"] = "Psi(top)",
			["psibottom"] = "Psi(bottom)",
			["phiMnx"] = "phi(Mnx)",
			["phiMny"] = "phi(Mny)",
			["phiMn/Mu"] = "Phi(Mn)/Mu"
		};
		private readonly System.Text.StringBuilder output = new System.Text.StringBuilder();

		public string Deformat(string text) {
			// Null, empty and whitespace input is returned unchanged without being stripped.
			if (string.IsNullOrWhiteSpace(text)) {
				return text;
			}
			string result = Strip(text);
			// Keys are escaped, so characters such as "(" and "/" in them match literally.
			foreach (var replacement in GetReplacements()) {
				// Ignore case as we want to catch elements that we replaced that were originally upper case.
				result = System.Text.RegularExpressions.Regex.Replace(result, System.Text.RegularExpressions.Regex.Escape(replacement.Key), replacement.Value, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			}
			return result;
		}

		protected override void AppendToken(string previous, string current) {
			// Puts "^" in front of the current text when IsUnitTag holds and IsTagNumber does not.
			if (IsUnitTag(previous) && !IsTagNumber(current)) {
				output.Append("^");
			}
			output.Append(current);
		}

		protected override IDictionary<string, string> GetEntityMap() {
			return symbolReplacements;
		}

		protected override string GetResult() {
			return output.ToString();
		}

		/// <summary>
		/// Virtual, so a subclass can supply a different replacement table while keeping the same
		/// stripping.
		/// </summary>
		protected internal virtual IDictionary<string, string> GetReplacements() {
			return wordReplacements;
		}
	}
}
