/*
 * Declares command abstractions for desktop controls: a factory building delegate commands from
 * actions with or without a parameter and a can-execute check, proxies whose target is attached
 * later through SetCommand, and context menu item data carrying header, icon, parameter and
 * command.
 */
using System;
using System.Windows.Input;

namespace MeldaZa.CoreAssets.GUI.DesktopControls
{
    public interface ICommandFactory
    {
        IDelegateCommand Create(Action<object> execute);
        
        IDelegateCommand Create(Action execute);
        
        IDelegateCommand Create(Action execute, Func<bool> canExecute);
        
        IDelegateCommand Create(Action<object> execute, Predicate<object> canExecute);

        IDelegateCommandProxy CreateProxy(IDelegateCommand delegateCommand);

        IDelegateCommandProxy CreateProxy();
    }

    public interface IContextMenuItemBase
    {
        string Header { get; set; }

        object CommandParameter { get; set; }

        object Icon { get; set; }
    }

    /// <summary>
    /// Only this variant adds a command; the base holds display fields and the parameter.
    /// </summary>
    public interface IContextMenuItemData : IContextMenuItemBase
    {
        ICommand Command { get; set; }
    }

    public interface IDelegateCommand : ICommand
    {
        void InvalidateCanExecute();

        /// <summary>
        /// Adds a parameterless Execute beside ICommand.Execute(object).
        /// </summary>
        void Execute();
    }

    public interface IDelegateCommandProxy : ICommand, IDelegateCommand
    {
        void SetCommand(IDelegateCommand delegateCommand);
        
        void SetCommand(Action<object> commandDelegate);
        
        void SetCommand(Action commandDelegate);
        
        void SetCommand(Action commandDelegate, Func<bool> canExecute);
        
        void SetCommand(Action<object> execute, Predicate<object> canExecute);
    }
}
