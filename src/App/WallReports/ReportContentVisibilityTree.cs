using DocumentNavigation;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Navigation;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering;

namespace App.WallReports;

/// <summary>
/// Data object that specifies what analysis options are currently selected for reporting.
/// </summary>
internal sealed class ReportContentVisibilityTree : WallContentItems<ReportContentVisibilityOption>
{
    /// <inheritdoc />
    public ReportContentVisibilityTree(WallDocumentContentOptions options)
        : base(options, ReportVariant.Design)
    {
        // The base constructor has already run with options by the time this check executes.
        if (options is null) { throw new System.ArgumentNullException(nameof(options)); }
    }

    /// <inheritdoc />
    public override ReportContentVisibilityOption CreateOption(Option option, string optionName, ReportContentVisibilityOption? parent = null, bool isHeader = false)
    {
        // Design tree nodes are plain visibility options, with no renderer or Options attached.
        return new ReportContentVisibilityOption(option, optionName, parent, isHeader);
    }

    /// <summary>Adds the node of an option under the parent, or at the top.</summary>
    public ReportContentVisibilityOption AddContentItemInfo(Option option, string optionName, ReportContentVisibilityOption? parent, bool isHeader)
    {
        return AddOption(option, optionName, parent, isHeader);
    }
}
