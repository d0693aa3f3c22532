/*
 * Renders the opening cover and table-of-contents pages of a report, and does nothing when the
 * combined cover-and-contents option is excluded. A page break follows the cover only if the
 * contents or any later section is included. A page break follows the contents only if a later
 * section is included and the renderer is the Word/PDF kind. Each break depends on something
 * coming after it, so no break is inserted with nothing to follow.
 */
namespace CoverContentsRules
{
    using ReportHelpers;

    internal sealed class CoverAndContentsRenderer : ReportSectionBase
    {
        public CoverAndContentsRenderer(ReportContext definition) : base(definition)
        {
        }

        public override void RenderPages()
        {
            if (!Options.CoverContents.IsIncluded())
            {
                return;
            }

            if (Options.Cover.IsIncluded())
            {
                Renderer.RenderCover();

                if (Options.Contents.IsIncluded()
                    || Options.ProjectGeneralInformation.IsIncluded()
                    || Options.ProjectSolverOptions.IsIncluded()
                    || Options.Definitions.IsIncluded()
                    || Options.Assignments.IsIncluded()
                    || Options.AnalyticalModel.IsIncluded()
                    || Options.Results.IsIncluded()
                    )
                {
                    Renderer.InsertPageBreak();
                }
            }

            if (Options.Contents.IsIncluded())
            {
                Renderer.WriteTableOfContents(false);

                // Renderers other than the Word/PDF kind stop here, with no page break after the
                // contents.
                if (!(Renderer is ReportFramework.WordPdf.IReportRenderer))
                    return;

                if (Options.ProjectGeneralInformation.IsIncluded()
                        || Options.ProjectSolverOptions.IsIncluded()
                        || Options.Definitions.IsIncluded()
                        || Options.Assignments.IsIncluded()
                        || Options.AnalyticalModel.IsIncluded()
                        || Options.Results.IsIncluded()
                        )
                {
                    Renderer.InsertPageBreak();
                }
            }
        }
    }
}
