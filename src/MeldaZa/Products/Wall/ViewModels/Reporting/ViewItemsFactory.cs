using App.WallReports;
using EditorServices;
using MeldaZa.Products.Wall.Views.Reporting;
using System;

namespace MeldaZa.Products.Wall.ViewModels.Reporting;

/// <summary>
/// Helper class that wraps the factory methods that are used to generate view models and views.
/// </summary>
internal sealed class ViewItemsFactory : RangeViewModelFactory
{
    private readonly IServiceContainer _services;

    public ViewItemsFactory(IServiceContainer services)
    {
        _services = services;
    }

    /// <inheritdoc />
    public RangeViewModel CreateWallRangesViewModel(bool isResultsEnabled)
    {
        // Each call returns a new view model, and its view is built only on first access to the
        // Lazy.
        return new RangesViewModel(new Lazy<IRangesView>(() => new RangesView()), _services, isResultsEnabled);
    }
}
