/*
 * A title-and-description pair for tooltips whose setters store values without raising change
 * notifications, so edits after binding are not pushed to the view.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace MeldaZa.Products.Wall.ViewModels.Dto;

public sealed class TooltipContent : NotifyPropertyChangedObjectBase
{
    private string title;

    private string description;

    public string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
        set
        {
            description = value;
        }
    }

    public TooltipContent(string title, string description)
    {
        Title = title;
        Description = description;
    }
}
