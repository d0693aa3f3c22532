using System.ComponentModel;
using System.Windows.Input;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.Products.Wall.ViewModels.Dto;

namespace MeldaZa.Products.Wall.StartPage
{
    /// <summary>
    /// The start page: new project, open a project, and the recent projects.
    /// </summary>
    internal interface IStartPageViewModel : INotifyPropertyChanged
    {
        CustomObservableCollection<RecentDocumentListEntry> RecentProjects { get; }

        ICommand NewProjectCommand { get; }

        ICommand OpenProjectCommand { get; }

        ICommand OpenRecentProjectCommand { get; }

        ICommand RemoveRecentProjectCommand { get; }
    }
}
