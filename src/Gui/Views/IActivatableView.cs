/*
 * View and window contract that raises Activated and carries a settable associated loader window.
 */
using System;

using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Framework.Services;

namespace Gui.Views
{
    internal interface IActivatableView : IView, IWindow
    {
        event EventHandler Activated;

        IGenericLoaderWindow AssociatedLoaderWindow
        {
            get;
            set;
        }
    }
}
