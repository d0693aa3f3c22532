/*
 * Holds a replaceable execute handler and an optional predicate behind the command interface.
 * Every constructor and SetCommand overload ends in the two-argument Action<object> version, which
 * stores both delegates and then raises CanExecuteChanged. Wrapping another IDelegateCommand
 * stores its Execute and CanExecute as method groups, so later calls go straight to that command.
 * Execute with no handler does nothing.
 */
using System;

namespace MeldaZa.CoreAssets.GUI.DesktopControls
{
    /// <summary>
    /// Command slot whose handler is attached or swapped later through SetCommand; with no handler
    /// attached it cannot execute.
    /// </summary>
    public sealed class DelegateCommandProxy : IDelegateCommandProxy
    {
        private Action<object> execute;
        private Predicate<object> canExecute;

        public DelegateCommandProxy()
        {
        }

        public DelegateCommandProxy(IDelegateCommand delegateCommand)
        {
            SetCommand(delegateCommand);
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return execute != null && (canExecute == null || canExecute(parameter));
        }

        public void Execute(object parameter)
        {
            execute?.Invoke(parameter);
        }

        public void Execute()
        {
            Execute(null);
        }

        public void InvalidateCanExecute()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SetCommand(IDelegateCommand delegateCommand)
        {
            if (delegateCommand == null)
            {
                // The cast selects the Action<object> overload, since a bare SetCommand(null,
                // null) would be ambiguous between the two-argument overloads.
                SetCommand((Action<object>)null, null);
                return;
            }

            SetCommand(delegateCommand.Execute, delegateCommand.CanExecute);
        }

        public void SetCommand(Action<object> commandDelegate)
        {
            SetCommand(commandDelegate, null);
        }

        public void SetCommand(Action commandDelegate)
        {
            SetCommand(commandDelegate, null);
        }

        public void SetCommand(Action commandDelegate, Func<bool> canExecute)
        {
            // The wrappers ignore the command parameter, and a null stays null so CanExecute still
            // sees a missing handler or predicate.
            SetCommand(
                commandDelegate == null ? (Action<object>)null : _ => commandDelegate(),
                canExecute == null ? (Predicate<object>)null : _ => canExecute());
        }

        public void SetCommand(Action<object> execute, Predicate<object> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
            // This runs on every swap, clearing included, so bound controls query CanExecute
            // again.
            InvalidateCanExecute();
        }
    }
}
