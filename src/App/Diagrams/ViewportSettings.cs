/*
 * Holds two per-viewport render flags, whether the viewport has been drawn and whether to zoom to
 * the model on the next render, and copies them between instances.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace App.Diagrams;

internal sealed class ViewportSettings : NotifyPropertyChangedObjectBase
{
    private bool _alreadyRendered;
    private bool _zoomToModelOnNextRender;

    public bool AlreadyRendered
    {
        get
        {
            return _alreadyRendered;
        }
        // Both setters assign directly and raise no property-change notification, so bound views
        // are not told.
        set
        {
            _alreadyRendered = value;
        }
    }

    public bool ZoomToModelOnNextRender
    {
        get
        {
            return _zoomToModelOnNextRender;
        }
        set
        {
            _zoomToModelOnNextRender = value;
        }
    }

    public void SetRenderedState(bool rendered)
    {
    }

    /// <summary>
    /// other is dereferenced directly, so it must not be null.
    /// </summary>
    public void CopyStateFrom(ViewportSettings other)
    {
        AlreadyRendered = other.AlreadyRendered;
        ZoomToModelOnNextRender = other.ZoomToModelOnNextRender;
    }
}
