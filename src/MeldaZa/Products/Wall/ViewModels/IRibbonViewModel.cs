using System.ComponentModel;
using MeldaZa.Products.Wall.StartPage;

namespace MeldaZa.Products.Wall.ViewModels
{
    /// <summary>
    /// The ribbon and backstage of the main window.
    /// </summary>
    internal interface IRibbonViewModel : INotifyPropertyChanged
    {
        IStartPageViewModel StartPage { get; }
    }
}
