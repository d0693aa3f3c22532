/*
 * Input dialog view model that hosts a view for InputDialogResult, notifies changes, and can
 * Close.
 */
using WallInfrastructure;
using System.ComponentModel;

namespace Gui.Input
{
    internal interface IInputDialogViewModel : IViewHost<InputDialogResult>, INotifyPropertyChanged
    {
        void Close();
    }
}
