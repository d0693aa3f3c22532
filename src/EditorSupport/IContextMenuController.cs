/*
 * Configures the editor context menu for an editor and a scope, turns it on, off or back to its
 * reset state, and binds each EditorContextMenuCommands value to an execute action and a
 * predicate, both taking an object.
 */
using System;
using EditorContracts;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Editor.Core.UI;

namespace EditorSupport
{
    internal interface IContextMenuController
    {
        void SetupContextMenu(WallEditor editor);

        void SetupScopeMenu(IEditorScope scope);

        void EnableContextMenu();

        void DisableContextMenu();

        void ResetContextMenu();

        void UpdateSelectCheckState(bool selectChecked);

        void SetupCommand(EditorContextMenuCommands command, Action<object> action, Predicate<object> predicate);

        bool MenuHasJustClosed();
    }
}
