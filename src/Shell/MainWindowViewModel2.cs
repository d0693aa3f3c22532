/*
 * Main window view model that hosts the docking view, notifies changes, and takes a loader window.
 */
using MainShell;
using WallInfrastructure;
using MeldaZa.CoreAssets.GUI.Framework.Services;

namespace Shell
{
    internal interface MainWindowViewModel2 : IViewHost<IMainWindowDocking>, System.ComponentModel.INotifyPropertyChanged
    {
        void SetLoaderWindow(IGenericLoaderWindow loaderWindow);
    }
}
