/*
 * Holds main-window UI state: a flag that blocks the whole UI, loading, backstage and startup-page
 * flags, the status bar, unit system menu items and the title. The home tab has enabled and
 * selected flags; the template tab adds a visible flag. The title can be set through
 * ApplicationTitle or through SetApplicationTitle.
 */
using System.ComponentModel;
using App.StatusBarUi;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace EditorSupport
{
    internal interface IMainWindowViewModel : INotifyPropertyChanged
    {
        bool BlockEntireUI { get; set; }

        StatusBarViewModel StatusBar { get; }

        RadObservableCollection<RadMenuItem> UnitSystemStatusBarItems { get; }

        bool IsBackstageOpen { get; set; }

        bool IsStartupPageOpen { get; set; }

        string ApplicationTitle { get; set; }

        bool IsHomeTabEnabled { get; set; }

        bool IsHomeTabSelected { get; set; }

        bool IsTemplateTabEnabled { get; set; }

        bool IsTemplateTabSelected { get; set; }

        bool IsTemplateTabVisible { get; set; }

        bool IsLoading { get; set; }

        void ResetLayout();

        void RefreshStatus();

        void CloseBackstage();

        void SetApplicationTitle(string title);
    }
}
