/*
 * Base view model for a scope panel that keeps an IsActive flag with change notifications.
 * OnActivated and OnDeactivated only set that flag, and CommitPendingEdit hands the hosted view to
 * the shared mouse-and-keyboard service to close any edit in progress.
 */
using System;
using System.ComponentModel;
using EditorContracts;
using Panels;
using WallInfrastructure;
namespace App.Diagrams
{
    internal class ScopeBase<TView> : ViewModel2<TView>, IViewHost<TView>, System.ComponentModel.INotifyPropertyChanged, IScopeViewModel<TView>, IPanelViewModel where TView : class, IPanelView
    {
        private bool isActive;
        public ScopeBase(System.Lazy<TView> view, EditorServices.IServiceContainer services) : base(view, services) { }
        public bool IsActive
        {
            get => isActive;
            set
            {
                // Both notifications fire only on a real change, with PropertyChanging raised
                // before the field is written and PropertyChanged after it.
                if (isActive != value)
                {
                    RaisePropertyChanging(nameof(IsActive));
                    isActive = value;
                    RaisePropertyChanged(nameof(IsActive));
                }
            }
        }
        public virtual void OnActivated() => IsActive = true;
        public virtual void OnDeactivated() => IsActive = false;
        protected void CommitPendingEdit() => Services.MouseAndKeyboard.CommitOrCancelEdition(View, true);
    }
}
