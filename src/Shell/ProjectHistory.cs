/*
 * Recent-projects list as an observable collection, changed by adding a path, removing an entry,
 * clearing or refreshing.
 */
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.Products.Wall.ViewModels.Dto;

namespace Shell
{
    internal interface ProjectHistory
    {
        CustomObservableCollection<RecentDocumentListEntry> RecentProjects
        {
            get;
        }

        void AddToRecentProjects(string path);
        void Refresh();
        void Clear();
        void Remove(RecentDocumentListEntry entry);
    }
}
