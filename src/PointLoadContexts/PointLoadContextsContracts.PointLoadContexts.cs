using System;
using WallInfrastructure;

namespace PointLoadContexts
{
    /// <summary>
    /// The contract the program registers PointLoadContext under.
    /// </summary>
    internal interface IPointLoadContextBase : ILoadValidator
    {
        bool ReplaceExistingLoad { get; set; }
    }

    /// <summary>
    /// The contract the program registers the point loads panel view under.
    /// </summary>
    internal interface IPointLoadsView : IPanelView
    {
        event EventHandler LoadsSelectionChanged;
    }
}
