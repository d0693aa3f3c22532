using System;
using Panels;
using WallInfrastructure;

namespace Wall.SettingsPanels
{
    /// <summary>
    /// Shared base for the settings panels. It adds no members and only passes the title, the
    /// lazily created view data and the service container on to ProjectPanelBase.
    /// </summary>
    internal abstract class SettingsPanelBase<T> : ProjectPanelBase<T>
        where T : class, IPanelView
    {
        protected SettingsPanelBase(string title, Lazy<T> data, Services2.IServiceContainer editorService) 
            : base(title, data, editorService) { }
    }
}
