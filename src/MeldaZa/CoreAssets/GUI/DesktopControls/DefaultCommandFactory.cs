/*
 * Builds commands for ICommandFactory callers. Each Create overload returns a new
 * DelegateCommandProxy filled through SetCommand, and a null canExecute lets the command run
 * whenever a handler is set. CreateProxy either wraps an existing command's Execute and CanExecute
 * or returns an empty proxy to be filled later.
 */
using System;

namespace MeldaZa.CoreAssets.GUI.DesktopControls
{
    /// <summary>
    /// Creates the view models' commands as <see cref="DelegateCommandProxy"/> instances.
    /// </summary>
    public sealed class DefaultCommandFactory : ICommandFactory
    {
        public IDelegateCommand Create(Action<object> execute)
        {
            // Because execute is an Action<object>, the null binds to the Predicate<object>
            // overload.
            return Create(execute, null);
        }

        public IDelegateCommand Create(Action execute)
        {
            // Because execute is a parameterless Action, the null binds to the Func<bool>
            // overload.
            return Create(execute, null);
        }

        public IDelegateCommand Create(Action execute, Func<bool> canExecute)
        {
            var command = new DelegateCommandProxy();
            command.SetCommand(execute, canExecute);
            return command;
        }

        public IDelegateCommand Create(Action<object> execute, Predicate<object> canExecute)
        {
            var command = new DelegateCommandProxy();
            command.SetCommand(execute, canExecute);
            return command;
        }

        public IDelegateCommandProxy CreateProxy(IDelegateCommand delegateCommand)
        {
            return new DelegateCommandProxy(delegateCommand);
        }

        public IDelegateCommandProxy CreateProxy()
        {
            return new DelegateCommandProxy();
        }
    }
}
