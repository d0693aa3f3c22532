/*
 * Builds results-variant option nodes for the tables dialog, handing each node this set's single
 * HTML text decoder and its document options.
 */
using DocumentNavigation;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Navigation;
using WallReportRendering;

namespace App.WallReports;

/// <summary>
/// The class which contains available choices for rendering content in tables dialog.
/// </summary>
internal sealed class ContentItemSet : WallContentItems<ResultsContentOption>
{
    /// <summary>
    /// One decoder serves every node this set creates, passed as each node's deformatter.
    /// </summary>
    private readonly HtmlTextDecoder _htmlTextDecoder = new HtmlTextDecoder();

    /// <inheritdoc />
    public ContentItemSet(WallDocumentContentOptions options)
        : base(options, ReportVariant.Results)
    {
    }

    /// <inheritdoc />
    public override ResultsContentOption CreateOption(Option option, string optionName, ResultsContentOption? parent = null, bool isHeader = false)
    {
        ResultsContentOption viewModel = new ResultsContentOption(option, _htmlTextDecoder, optionName, parent, isHeader: isHeader);
        // Without this assignment the new node's Options would stay unset.
        viewModel.Options = Options;
        return viewModel;
    }
}
