using WallInfrastructure;

namespace WallViews
{
    /// <summary>
    /// The window of the template selection dialog.
    /// </summary>
    internal interface ITemplateSelectorView : IPanelView
    {
        void SetOwner(IPanelView owner);

        bool? ShowDialog();

        void Close();
    }
}
