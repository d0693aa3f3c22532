/*
 * Keeps the recent-project paths in the user settings, newest first, and mirrors them into an
 * observable collection for binding. Each change reads the stored path list, edits it and assigns
 * it back to the settings, then calls Refresh. Refresh rebuilds the collection from the settings
 * and leaves out any path for which RecentDocumentListEntry.TryCreate returns null.
 */
using System;
using System.Linq;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.Products.Wall.Services;
using MeldaZa.Products.Wall.ViewModels.Dto;

namespace Shell
{
    /// <summary>
    /// Recent projects kept in the user settings, newest first.
    /// </summary>
    internal sealed class RecentProjectsManager : ProjectHistory
    {
        private readonly ISettingsManager settings;

        private readonly CustomObservableCollection<RecentDocumentListEntry> recentProjects = new CustomObservableCollection<RecentDocumentListEntry>();

        public RecentProjectsManager(ISettingsManager settings)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            // Fills the collection at construction, so RecentProjects already holds entries before
            // the first change.
            Refresh();
        }

        public CustomObservableCollection<RecentDocumentListEntry> RecentProjects => recentProjects;

        public void AddToRecentProjects(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            var paths = settings.RecentProjects;
            // The case-insensitive match keeps one entry per path. Adding "c:\p\A" when "C:\P\a"
            // is stored removes the old entry and puts the new one at index 0.
            paths.RemoveAll(p => string.Equals(p, path, StringComparison.OrdinalIgnoreCase));
            paths.Insert(0, path);
            settings.RecentProjects = paths;
            Refresh();
        }

        public void Refresh()
        {
            // Entries that TryCreate rejects are not shown, but their paths stay in the settings.
            recentProjects.SetItems(settings.RecentProjects.Select(RecentDocumentListEntry.TryCreate).Where(e => e != null).ToList());
        }

        public void Clear()
        {
            settings.RecentProjects = new System.Collections.Generic.List<string>();
            Refresh();
        }

        public void Remove(RecentDocumentListEntry entry)
        {
            if (entry == null)
            {
                return;
            }

            var paths = settings.RecentProjects;
            paths.RemoveAll(p => string.Equals(p, entry.FullPath, StringComparison.OrdinalIgnoreCase));
            settings.RecentProjects = paths;
            Refresh();
        }
    }
}
