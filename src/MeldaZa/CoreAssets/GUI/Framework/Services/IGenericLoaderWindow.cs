namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// A window shown while the application or a window loads.
    /// </summary>
    public interface IGenericLoaderWindow
    {
        string LoadingContent { get; set; }

        void Show();

        void Close();
    }
}
