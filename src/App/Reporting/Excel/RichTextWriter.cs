using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.Linq;
using Pagination;

namespace App.Reporting.Excel
{
    /// <summary>
    /// Writes marked-up text into a ClosedXML <see cref="IXLRichText"/>.
    /// </summary>
    internal sealed class RichTextWriter : RichTextDeformatter
    {
        /// <inheritdoc/>
        public override void AppendText(IXLRichText richText, string text)
        {
            // A new part is created on every call, so each call converts into the given rich text
            // through a fresh converter instance.
            RichTextPart part = new RichTextPart(richText);
            part.Append(text);
            return;
        }
    }

    /// <summary>
    /// Implements the <see cref="TextConverterBase"/> abstract class to write a marked-up 
    /// string into a ClosedXML <see cref="IXLRichText"/> as <see cref="IXLRichString"/> parts. 
    /// </summary>
    /// <remarks>
    /// This a private non-sealed implementation class.
    /// </remarks>
    internal class RichTextPart: TextConverterBase
    {
        public RichTextPart(IXLRichText richText)
        {
            this.richText = richText;
            return;
        }

        /// <inheritdoc cref="TextConverterBase.Strip"/>
        public void Append(string text)
        {
            Strip(text);
            return;
        }

        /// <inheritdoc/>
        protected override void AddAlignedText(string tag, string text)
        {
            // The run is added before its alignment is set, so the alignment applies only to this
            // run and not to text already in the cell. The superscript check comes first, so a tag
            // passing both checks is written as superscript. A tag passing neither leaves a plain
            // run.
            IXLRichString richString = richText.AddText(text);
            if (IsUnitTag(tag))
            {
                // Use this since richText.SetVerticalAlignment(XLFontVerticalTextAlignmentValues.Superscript) doesn't get picked up by MS Office 'Find'
                richString.SetVerticalAlignment(XLFontVerticalTextAlignmentValues.Superscript);
                return;
            }

            if (IsSubscriptTag(tag))
            {
                // Use this since richText.SetVerticalAlignment(XLFontVerticalTextAlignmentValues.Subscript) doesn't get picked up by MS Office 'Find'
                richString.SetVerticalAlignment(XLFontVerticalTextAlignmentValues.Subscript);
                return;
            }

            return;
        }

        /// <inheritdoc/>
        protected override IDictionary<string, string> GetEntityMap()
        {
            return entityMap;
        }
        /// <summary>
        /// Keys are the entity strings as they appear in the input, and values are the characters
        /// written to the cell. Lookups are case-sensitive, so &amp;Delta; and &amp;delta; give
        /// different letters.
        /// </summary>
        private static readonly Dictionary<string, string> entityMap = new Dictionary<string, string>()
        {
            { "&Delta;", "Δ" }, 
            { "&delta;", "δ" }, 
            { "&beta;", "β" }, 
            { "&epsilon;", "ε" }, 
            { "&Phi;", "Φ" }, 
            { "&Psi;", "Ψ" }, 
            { "&sum;", "∑" },
            { "&#x278;", "ɸ" },
            // Non-breaking spaces coming from empty cells are written as plain spaces
            { Convert.ToString('\xA0'), " " },
        };

        /// <inheritdoc/>
        protected override string GetDefaultFont()
        {
            return null;
        }

        private readonly IXLRichText richText;
    }

    /// <summary>
    /// Holds the workbook being written and the deformatter used for its text.
    /// </summary>
    internal sealed class WorkbookContext
    {
        /// <param name="deformatter"></param>
        public WorkbookContext(RichTextDeformatter deformatter)
        {
            // The parameter name is passed as a literal and must be renamed together with the
            // parameter.
            this.deformatter = deformatter ?? throw new ArgumentNullException("deformatter");
            // Event tracking is turned off when the workbook is created, so ClosedXML does not
            // record row and column changes as events for this workbook.
            workbook = new XLWorkbook(XLEventTracking.Disabled);
            return;
        }

        public XLWorkbook Workbook { get { return workbook; } }

        public RichTextDeformatter Deformatter { get { return deformatter; } }

        private readonly XLWorkbook workbook;
        private readonly RichTextDeformatter deformatter;
    }
}
