/*
 * Holds one set of page margins with its type and display label, and copies them to and from a
 * PageMarginsSpecification without any unit conversion. Both copy methods return their result so
 * calls can be chained. The properties are auto-properties and raise no change notifications
 * themselves.
 */
using System;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Printing.Presentation;

public sealed class PageMarginsViewModel : NotifyPropertyChangedObjectBase
{
    public PageMarginType Key { get; set; }

    public string DisplayValue { get; set; } = null!;

    public double Left { get; set; }

    public double Top { get; set; }

    public double Right { get; set; }

    public double Bottom { get; set; }

    public PageMarginsViewModel LoadFrom(PageMarginsSpecification margins)
    {
        // A null argument throws before any property is overwritten.
        if (margins == null)
        {
            throw new ArgumentNullException(nameof(margins));
        }

        Key = margins.MarginType;
        DisplayValue = margins.DisplayValue;
        Left = margins.Left;
        Top = margins.Top;
        Right = margins.Right;
        Bottom = margins.Bottom;
        return this;
    }

    public PageMarginsSpecification ApplyTo(PageMarginsSpecification margins)
    {
        if (margins == null)
        {
            // A null target throws before any property is written.
            throw new ArgumentNullException(nameof(margins));
        }

        margins.MarginType   = Key;
        margins.DisplayValue = DisplayValue;
        margins.Left         = Left;
        margins.Right        = Right;
        margins.Top          = Top;
        margins.Bottom       = Bottom;
        return margins;
    }
}
