/*
 * Prompt contract that hosts a prompt view, shows and closes it, and exposes a get-only Accepted
 * flag beside a double InputValue.
 */
using PromptViews;
using WallInfrastructure;
using System.ComponentModel;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace Gui.Input
{
    internal interface IPrompt : INotifyPropertyChanged, IViewHost<IPromptView>
    {
        double InputValue
        {
            get;
        }

        bool Accepted
        {
            get;
        }

        void ShowPrompt();

        void Close();
    }
}
