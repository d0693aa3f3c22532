/*
 * Combines the main window's docking, layout, command and panel contracts with window events for
 * drops, closing and key presses, plus the RadDocking control and the window state. Closing uses
 * CancelEventHandler, so handlers receive a CancelEventArgs whose Cancel flag they can set.
 * StartInitAnimation and StopInitAnimation form a start and stop pair.
 */
using System;
using System.Windows.Input;
using Telerik.Windows.Controls;
using VisualTree;
using WallInfrastructure;

namespace MainShell
{
    internal interface IMainWindowDocking : IDockableHost, IDockLayoutHost, ICommandRegistrar, IPanelView
    {
        event EventHandler<System.Windows.DragEventArgs> DropOccured;

        /// <summary>
        /// The window's own members the main view model uses (the window implements them).
        /// </summary>
        event EventHandler Activated;

        event System.ComponentModel.CancelEventHandler Closing;

        event KeyEventHandler KeyDown;

        bool IsActive { get; }

        System.Windows.WindowState WindowState { get; set; }

        RadDocking Docking { get; }

        void RegisterGlobalCommand(CommandBinding binding);

        void UpdateLeftColumn(bool contentVisible);

        void StartInitAnimation();

        void StopInitAnimation();
    }
}
