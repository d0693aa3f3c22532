using System;
using EditorServices;
using WallInfrastructure;

namespace Panels
{
    /// <summary>
    /// View model of a ribbon popup: it is active while its view shows (IsActive is bound by the
    /// view) and runs OnActivated and OnDeactivated when that changes.
    /// </summary>
    internal abstract class RibbonViewModel<T> : ViewModel2<T>
        where T : class, IPanelView
    {
        private bool isActive;

        protected RibbonViewModel(Lazy<T> view, IServiceContainer services, string name)
            : base(view, services)
        {
            Name = name;
        }

        public string Name { get; }

        public bool IsActive
        {
            get => isActive;
            set
            {
                if (SetProperty(ref isActive, value))
                {
                    if (value)
                    {
                        OnActivated();
                    }
                    else
                    {
                        OnDeactivated();
                    }
                }
            }
        }

        protected virtual void OnActivated()
        {
        }

        protected virtual void OnDeactivated()
        {
        }
    }
}
