/*
 * Creates a display options view model for a given scope. Every instance shares the factory's
 * service container and selection invalidator but gets its own view, which is built lazily.
 */
using EditorServices;
using MeldaZa.Products.Wall.Views.DisplayOptions;
using System;
using Wall.Editor.DisplayOptions;
using SelectScopeViewModels;

namespace MeldaZa.Products.Wall.ViewModels.DisplayOptions
{
    internal sealed class DisplayOptionsViewModelFactory : DisplayOptionsViewModelFactory2
    {
        private readonly IServiceContainer services;
        private readonly SelectStateInvalidator selectStateInvalidator;

        public DisplayOptionsViewModelFactory(IServiceContainer services, SelectStateInvalidator contextsSelectStateInvalidator)
        {
            // Services must not be null, while the invalidator is stored without a check.
            this.services = services ?? throw new ArgumentNullException(nameof(services));
            this.selectStateInvalidator = contextsSelectStateInvalidator;

        }

        public DisplayOptionsPopupViewModel Create(ScopeType scopeType)
        {
            var viewLazy = CreateViewLazy();

            return new DisplayOptionsViewModel(viewLazy, services, selectStateInvalidator, scopeType);
        }

        private Lazy<IDisplayOptionsView> CreateViewLazy()
        {
            // The view is constructed on the first access to Value, not when Create runs.
            return new Lazy<IDisplayOptionsView>(() => new DisplayOptionsView());
        }
    }
}
