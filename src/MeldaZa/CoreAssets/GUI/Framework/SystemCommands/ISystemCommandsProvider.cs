namespace MeldaZa.CoreAssets.GUI.Framework.SystemCommands
{
    /// <summary>
    /// Closes or restarts the application.
    /// </summary>
    public interface ISystemCommandsProvider
    {
        /// <summary>
        /// Gets whether the application is shutting down through <see cref="CloseApplication"/>.
        /// </summary>
        bool IsExiting { get; }

        void CloseApplication(int exitCode);

        void RestartApplication();
    }
}
