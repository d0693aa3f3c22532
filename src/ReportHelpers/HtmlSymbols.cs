/*
 * Supplies engineering symbol strings for report text, built with HTML-style <sub> and <sup> tags.
 * Each property getter builds its string on every read. The public static fields at the end are
 * set once, during type initialisation. NonBreakingSpace and NuSymbol are among the characters
 * SymbolNormalizer rewrites for text export, into a space and "nu".
 */
namespace ReportHelpers
{
    internal static class HtmlSymbols
    {
        public static string NonBreakingSpace
        {
            get
            {
                return "\u00A0";
            }
        }

        /// <summary>
        /// Returns the literal "&lt;/br&gt;" tag rather than an environment newline.
        /// </summary>
        public static string NewLine
        {
            get
            {
                return "</br>";
            }
        }

        /// <summary>
        /// Gives "K&lt;sub&gt;s&lt;/sub&gt;". The other subscripted symbols follow the same
        /// pattern.
        /// </summary>
        public static string KsSymbol
        {
            get
            {
                return "K" + Subscript("s");
            }
        }

        public static string KpSymbol
        {
            get
            {
                return "K" + Subscript("p");
            }
        }

        public static string QaSymbol
        {
            get
            {
                return "Q" + Subscript("a");
            }
        }

        /// <summary>
        /// Gives "f'&lt;sub&gt;c&lt;/sub&gt;", a straight apostrophe followed by a subscript c.
        /// </summary>
        public static string fPrimc
        {
            get
            {
                return "f'" + Subscript("c");
            }
        }

        public static string WcSymbol
        {
            get
            {
                return "W" + Subscript("c");
            }
        }

        public static string EcSymbol
        {
            get
            {
                return "E" + Subscript("c");
            }
        }

        public static string NuSymbol
        {
            get
            {
                return "ν";
            }
        }

        public static string EsSymbol
        {
            get
            {
                return "E" + Subscript("s");
            }
        }

        public static string DSymbol
        {
            get
            {
                return "D";
            }
        }

        public static string BSymbol
        {
            get
            {
                return "B";
            }
        }

        public static string KnsSymbol
        {
            get
            {
                return "K" + Subscript("ns");
            }
        }

        public static string ESymbol
        {
            get
            {
                return "E";
            }
        }

        public static string TfSymbol
        {
            get
            {
                return "tf";
            }
        }

        /// <summary>
        /// Text is placed between the tags without escaping, so "2" gives
        /// "&lt;sup&gt;2&lt;/sup&gt;".
        /// </summary>
        public static string Superscript(string text)
        {
            return "<sup>" + text + "</sup>";
        }

        public static string Subscript(string text)
        {
            return "<sub>" + text + "</sub>";
        }


        /// <summary>
        /// These are assignable fields rather than getters. They are initialised in order when the
        /// type is first used, by calling Subscript, and they keep whatever value is later assigned
        /// to them.
        /// </summary>
        public static string FySymbol = "f" + Subscript("y");
        public static string TwSymbol = "tw";
        public static string IySymbol = "I" + Subscript("y");
        public static string IzSymbol = "I" + Subscript("z");
        public static string JSymbol = "J";
    }
}
