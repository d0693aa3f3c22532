/*
 * Backs the start page with four commands and the recent project list. New and open forward to the
 * project controller, and opening a recent entry posts its full path through the message bus.
 * Removing hands the entry to ProjectHistory, and the page reads its list from that same history.
 */
using System;
using System.Windows.Input;
using EditorSupport;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.Products.Wall.ViewModels.Dto;
using Panels;
using EditorServices;
using Shell;
using ShellContracts;
using Telerik.Windows.Controls;

namespace MeldaZa.Products.Wall.StartPage
{
    internal sealed class StartPageViewModel : ViewModel2<IProjectsScopesMenuView>, IStartPageViewModel
    {
        private readonly ProjectHistory projectHistory;

        public StartPageViewModel(Lazy<IProjectsScopesMenuView> view, IServiceContainer services, ProjectHistory projectHistory, IProjectController projectController)
            : base(view, services)
        {
            // A null history fails here, at construction, instead of on the first read of
            // RecentProjects.
            this.projectHistory = projectHistory ?? throw new ArgumentNullException(nameof(projectHistory));
            NewProjectCommand = new DelegateCommand(_ => projectController.CreateNewProject());
            OpenProjectCommand = new DelegateCommand(_ => projectController.OpenProjectWithDialog(null));
            OpenRecentProjectCommand = new DelegateCommand(p =>
            {
                // Parameters that are not recent entries are ignored; an entry's full path goes to
                // NotifyStatus with true.
                if (p is RecentDocumentListEntry entry)
                {
                    Services.MessageBus.NotifyStatus(true, entry.FullPath);
                }
            });
            // The parameter is cast with as, so anything other than a recent entry reaches Remove
            // as null.
            RemoveRecentProjectCommand = new DelegateCommand(p => projectHistory.Remove(p as RecentDocumentListEntry));
        }

        /// <summary>
        /// Read from the history on each access rather than stored in this view model.
        /// </summary>
        public CustomObservableCollection<RecentDocumentListEntry> RecentProjects => projectHistory.RecentProjects;

        public ICommand NewProjectCommand { get; }

        public ICommand OpenProjectCommand { get; }

        public ICommand OpenRecentProjectCommand { get; }

        public ICommand RemoveRecentProjectCommand { get; }
    }
}
