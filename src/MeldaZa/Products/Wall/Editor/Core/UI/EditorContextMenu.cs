using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using EditorSupport;
using jo;
using Telerik.Windows.Controls;

namespace MeldaZa.Products.Wall.Editor.Core.UI
{
    /// <summary>
    /// The right-click menu of the model editors: one item per command set up through
    /// <see cref="SetupCommand"/>, shown on the editor given to <see cref="SetupContextMenu"/>.
    /// </summary>
    internal sealed class EditorContextMenu : IContextMenuController
    {
        private readonly ContextMenu menu = new ContextMenu();
        private readonly Dictionary<EditorContextMenuCommands, MenuItem> items = new Dictionary<EditorContextMenuCommands, MenuItem>();
        private WallEditor editor;
        private DateTime closedAt = DateTime.MinValue;

        public EditorContextMenu()
        {
            menu.Closed += (sender, e) => closedAt = DateTime.Now;
        }

        public void SetupContextMenu(WallEditor editor)
        {
            this.editor = editor;
            editor.ContextMenu = menu;
        }

        public void SetupScopeMenu(IEditorScope scope)
        {
            foreach (var item in items.Values)
            {
                ((DelegateCommand)item.Command).InvalidateCanExecute();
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
                items[command] = item;
                menu.Items.Add(item);
            }

            item.Command = new DelegateCommand(action, predicate);
        }

        public bool MenuHasJustClosed()
        {
            return (DateTime.Now - closedAt).TotalMilliseconds < 300;
        }
    }
}
