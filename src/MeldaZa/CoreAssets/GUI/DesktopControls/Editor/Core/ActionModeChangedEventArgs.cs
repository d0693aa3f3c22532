/*
 * Carries the old and new `actionType` values for an action-mode change notification; both are
 * fixed at construction and read-only afterward.
 */
using System;
using devDept.Eyeshot;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    public sealed class ActionModeChangedEventArgs : EventArgs
    {
        public ActionModeChangedEventArgs(actionType oldActionType, actionType newActionType)
        {
            OldActionType = oldActionType;
            NewActionType = newActionType;
        }

        public actionType OldActionType { get; }

        public actionType NewActionType { get; }
    }
}
