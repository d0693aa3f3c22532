using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using EditorSupport;
using EditorContracts;
using Telerik.Windows.Controls;

namespace MeldaZa.Products.Wall.Editor.Core.UI
{
    /// <summary>
    /// The right-click menu of the model editors: one item per command set up through
    /// <see cref="SetupCommand"/>, shown on the editor given to <see cref="SetupContextMenu"/>.
    /// </summary>
    /// <remarks>
    /// The items' commands are kept here, not set as <see cref="MenuItem.Command"/>: WPF would ask
    /// a MenuItem's command whether it can run as soon as the command is set, which is at start-up
    /// before any editor or model exists, and then only when CommandManager suggests it. Instead
    /// each item is enabled or disabled by its command's predicate every time the menu opens, and
    /// a click runs the command's action (with a null parameter) if the predicate still allows it.
    /// </remarks>
    internal sealed class EditorContextMenu : IContextMenuController
    {
        private readonly ContextMenu menu = new ContextMenu();
        private readonly Dictionary<EditorContextMenuCommands, MenuItem> items = new Dictionary<EditorContextMenuCommands, MenuItem>();
        private readonly Dictionary<EditorContextMenuCommands, DelegateCommand> commands = new Dictionary<EditorContextMenuCommands, DelegateCommand>();
        private WallEditor editor;
        private DateTime closedAt = DateTime.MinValue;

        public EditorContextMenu()
        {
            menu.Closed += (sender, e) => closedAt = DateTime.Now;
            // Raised on every opening, however the menu was opened.
            menu.Opened += (sender, e) => RefreshItemStates();
        }

        public void SetupContextMenu(WallEditor editor)
        {
            this.editor = editor;
            editor.ContextMenu = menu;
        }

        /// <summary>
        /// The items are judged afresh on every opening, so a scope change needs to re-judge them
        /// only while the menu is open; a closed menu is left alone, as the editors and the model
        /// the predicates read may not exist yet.
        /// </summary>
        public void SetupScopeMenu(IEditorScope scope)
        {
            if (menu.IsOpen)
            {
                RefreshItemStates();
            }
        }

        public void EnableContextMenu()
        {
            if (editor != null)
            {
                editor.ContextMenu = menu;
            }
        }

        public void DisableContextMenu()
        {
            if (editor != null)
            {
                editor.ContextMenu = null;
            }
        }

        public void ResetContextMenu()
        {
            menu.IsOpen = false;
        }

        public void UpdateSelectCheckState(bool selectChecked)
        {
            if (items.TryGetValue(EditorContextMenuCommands.Select, out var item))
            {
                item.IsChecked = selectChecked;
            }
        }

        public void SetupCommand(EditorContextMenuCommands command, Action<object> action, Predicate<object> predicate)
        {
            if (!items.TryGetValue(command, out var item))
            {
                // The readable name of a slot is declared after its ContextCommandNN name.
                var header = Enum.GetNames(typeof(EditorContextMenuCommands)).Last(name => Enum.Parse(typeof(EditorContextMenuCommands), name).Equals(command));
                item = new MenuItem { Header = header };
                item.Click += (sender, e) => ExecuteCommand(command);
                items[command] = item;
                menu.Items.Add(item);
            }

            // A later set-up of the same slot replaces its command.
            commands[command] = new DelegateCommand(action, predicate);
        }

        public bool MenuHasJustClosed()
        {
            return (DateTime.Now - closedAt).TotalMilliseconds < 300;
        }

        /// <summary>
        /// Enables each item whose command can run now, and disables the others.
        /// </summary>
        private void RefreshItemStates()
        {
            foreach (var pair in items)
            {
                pair.Value.IsEnabled = commands[pair.Key].CanExecute(null);
            }
        }

        /// <summary>
        /// Runs the slot's command as WPF runs a MenuItem's command: only if it can run, with the
        /// null parameter an item without a CommandParameter passes.
        /// </summary>
        private void ExecuteCommand(EditorContextMenuCommands command)
        {
            var delegateCommand = commands[command];
            if (delegateCommand.CanExecute(null))
            {
                delegateCommand.Execute(null);
            }
        }
    }
}
