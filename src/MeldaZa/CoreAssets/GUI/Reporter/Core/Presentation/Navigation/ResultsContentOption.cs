using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering;
using System;
using System.Diagnostics;
using System.Threading;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Navigation;
using TextReportInternals;
using ContentRendering;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Navigation;

/// <summary>
/// Provides more detailed info about specific <see cref="Option" /> instance in report table of contents.
/// </summary>
[DebuggerDisplay("{Name}")]
public sealed class ResultsContentOption : ReportContentVisibilityOption
{
    private readonly Lazy<ContentRenderer> _renderer;

    /// <summary>
    /// Initializes a new instance of the <see cref="ResultsContentOption" /> class for specific <see cref="Option" />
    /// </summary>
    /// <param name="option">The option associated with this node.</param>
    /// <param name="deformatter">The deformatter - helps to stringify option.</param>
    /// <param name="name">The name of this node that can be used for GUI rendering.</param>
    /// <param name="parent">Another instance of <see cref="ResultsContentOption" /> that is a parent of this option.</param>
    public ResultsContentOption(Option option, Deformatter deformatter, string name, ResultsContentOption? parent = null, bool isHeader = false)
        : base(option, name, parent, isHeader)
    {
        // Header nodes get no renderer, so for them Renderer returns null and IsRendererCreated is
        // false.
        if (!isHeader)
        {
            // The renderer is built on the first Renderer read and only once, even when threads
            // race.
            _renderer = new Lazy<ContentRenderer>(() => new ContentRenderer(option, deformatter, null), LazyThreadSafetyMode.ExecutionAndPublication);
        }
        // Results nodes are never checkable, headers included.
        IsCheckable = false;
    }

    /// <summary>
    /// Gets the value indicating whether table can be used to access renderer property without any undesired side effects.
    /// </summary>
    /// <value>
    /// <see langword="true" /> if the renderer is already created; otherwise, <see langword="false" />.
    /// </value>
    public bool IsRendererCreated
    {
        // Lets callers test for a renderer without forcing one to be built, which reading Renderer
        // would do.
        get { return _renderer is not null && _renderer.IsValueCreated; }
    }

    /// <summary>
    /// Gets the renderer instance.
    /// </summary>
    /// <value>
    /// The renderer.
    /// </value>
    public ContentRenderer Renderer
    {
        get { return _renderer?.Value; }
    }

    /// <summary>
    /// Null until ContentItemSet.CreateOption assigns it after construction.
    /// </summary>
    private DocumentContentOptionsCore _options;

    /// <summary>
    /// Gets the options.
    /// </summary>
    /// <value>The options.</value>
    public DocumentContentOptionsCore Options
    {
        get { return _options; }
        set { _options = value; }
    }

}
