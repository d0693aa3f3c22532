/*
 * Base class for wall report tables. It holds the reporting model and, when results exist, a
 * converter from the results' reference units to the model's units. It also gives subclasses
 * helpers: yes/no and free/fixed text, fixed-length text truncation, titles framed by dashes, and
 * inclusive checks on node and element numbers. The range checks take their limits from GetLimits,
 * which chooses between the results limits and the reporter limits depending on the writer kind
 * and a model flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents
{
    internal abstract class WallTableBase : ReportFramework.ReportTableBase
    {
        /// <summary>
        /// Column width shared by subclasses.
        /// </summary>
        protected const int StandardColumnWidth = 86;

        /// <summary>
        /// Added to every truncation length below: short 5, label 9, medium 12, name 18, wide 22.
        /// </summary>
        private const int TruncationPadding = 3;

        private readonly MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model;
        /// <summary>
        /// Left null when the model has no results, so ResultsConverter can return null.
        /// </summary>
        private readonly MeldaZa.CoreAssets.AppManager.Wall.Services.UnitsConverter resultsConverter;

        protected WallTableBase(MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model)
        {
            this.model = model ?? throw new System.ArgumentNullException("model");
            if (model.Results != null)
            {
                resultsConverter = new MeldaZa.CoreAssets.AppManager.Wall.Services.UnitsConverter(model.Results.ReferenceUnits, model.Units);
            }
        }

        public MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel Model
        {
            get
            {
                return model;
            }
        }

        /// <summary>
        /// Reads Model.Results directly, so it needs a model that has results.
        /// </summary>
        protected MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing.AnalyticalModel AnalyticalModel
        {
            get
            {
                return Model.Results.OriginalAnalyticalModel;
            }
        }

        protected MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.IWallUnits Units
        {
            get
            {
                return Model.Units;
            }
        }

        protected App.UnitDisplay.UnitDisplaySettings UnitsMetadata
        {
            get
            {
                return Model.UnitsMetadata;
            }
        }

        public MeldaZa.CoreAssets.AppManager.Wall.Services.UnitsConverter ResultsConverter
        {
            get
            {
                return resultsConverter;
            }
        }

        /// <summary>
        /// Defaults to true. Subclasses override it to hide themselves.
        /// </summary>
        public virtual bool IsVisible()
        {
            return true;
        }

        public virtual System.Collections.Generic.IEnumerable<string> GetAffectedItems()
        {
            return new System.Collections.Generic.List<string>();
        }

        public virtual System.Collections.Generic.IEnumerable<string> GetAdditionalItems()
        {
            return new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// Union keeps the first occurrence of each item, affected items first. For example,
        /// affected {"A","B"} and additional {"B","C"} give ["A","B","C"].
        /// </summary>
        public virtual System.Collections.Generic.IList<string> GetAllItems()
        {
            return System.Linq.Enumerable.ToList<string>(System.Linq.Enumerable.Union<string>(GetAffectedItems(), GetAdditionalItems()));
        }

        /// <summary>
        /// The test uses the set's own comparer. An item that is not in the set gives the localised
        /// "No".
        /// </summary>
        protected string YesNoText(System.Collections.Generic.ISet<string> items, string item)
        {
            if (!items.Contains(item))
            {
                return MeldaZa.CoreAssets.Localizer.Strings.StringNo;
            }
            return MeldaZa.CoreAssets.Localizer.Strings.StringYes;
        }

        protected string FreeOrFixedText(bool isFixed)
        {
            if (!isFixed)
            {
                return MeldaZa.CoreAssets.Localizer.Strings.StringFree;
            }
            return MeldaZa.CoreAssets.Localizer.Strings.StringFixed;
        }

        protected string GetUnitSymbol(MeldaZa.CoreAssets.Units.UnitSets.DefinitionAttribute definition)
        {
            return definition.DefaultUnit.UnitSymbol.Symbol;
        }

        /// <summary>
        /// For an image writer, dashCount is replaced by imageDashCount. For example, title "Loads"
        /// with 3 dashes gives "--- Loads ---", and with an image writer and the default it gives
        /// "- Loads -". A count of zero or less leaves empty dashes around the spaces.
        /// </summary>
        protected string FormatTitleWithDashes(ReportFramework.TableWriter writer, string title, int dashCount, int imageDashCount = 1)
        {
            if (Formatting.CellKindExtensions.IsImageElement(writer))
            {
                dashCount = imageDashCount;
            }

            string dashes = dashCount > 0 ? string.Empty.PadRight(dashCount, '-') : string.Empty;

            return MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.FormatString("{1} {0} {1}", new object[]
            {
                title,
                dashes
            });
        }

        /// <summary>
        /// Both bounds are inclusive. With limits 1 to 10, the numbers 1 and 10 count as inside and
        /// 11 does not.
        /// </summary>
        protected bool IsInPlateRange(ReportFramework.TableWriter writer, int number)
        {
            Records.ElementRanges limits = GetLimits(writer);
            return number >= limits.PlateElementsFrom && number <= limits.PlateElementsTo;
        }

        protected bool IsInStiffenerRange(ReportFramework.TableWriter writer, int number)
        {
            Records.ElementRanges limits = GetLimits(writer);
            return number >= limits.StiffenerElementsFrom && number <= limits.StiffenerElementsTo;
        }

        protected bool IsInNodeRange(ReportFramework.TableWriter writer, int number)
        {
            Records.ElementRanges limits = GetLimits(writer);
            return number >= limits.NodesFrom && number <= limits.NodesTo;
        }

        protected string TrimText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                return text.Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// Null or whitespace-only input gives an empty string. Otherwise the text is truncated to
        /// 5 and trimmed afterwards, so surrounding spaces can make the result shorter.
        /// </summary>
        protected string TruncateShortText(string text)
        {
            if (!string.IsNullOrWhiteSpace(text))
            {
                return MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.TruncateWithEllipsis(text, TruncationPadding + 2).Trim();
            }
            return string.Empty;
        }

        protected string TruncateMediumText(string text)
        {
            if (!string.IsNullOrWhiteSpace(text))
            {
                return MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.TruncateWithEllipsis(text, TruncationPadding + 9).Trim();
            }
            return string.Empty;
        }

        protected string TruncateLabelText(string text)
        {
            if (!string.IsNullOrWhiteSpace(text))
            {
                return MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.TruncateWithEllipsis(text, TruncationPadding + 6).Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// Static, unlike the short, medium and label variants, so it can be called without a table
        /// instance.
        /// </summary>
        public static string TruncateWideText(string text)
        {
            if (!string.IsNullOrWhiteSpace(text))
            {
                return MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.TruncateWithEllipsis(text, TruncationPadding + 19).Trim();
            }
            return string.Empty;
        }

        public static string TruncateNameText(string text)
        {
            if (!string.IsNullOrWhiteSpace(text))
            {
                return MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.TruncateWithEllipsis(text, TruncationPadding + 15).Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// Uses the medium length of 12.
        /// </summary>
        public string GetTruncatedText(string text)
        {
            return TruncateMediumText(text);
        }

        /// <summary>
        /// Image writers always get the results limits. Other writers get the reporter limits
        /// unless Model.UseResultsElementAndNodeLimits is set.
        /// </summary>
        private Records.ElementRanges GetLimits(ReportFramework.TableWriter writer)
        {
            if (!Formatting.CellKindExtensions.IsImageElement(writer) && !Model.UseResultsElementAndNodeLimits)
            {
                return Model.ReporterLimits;
            }
            return Model.ResultsLimits;
        }
    }
}
