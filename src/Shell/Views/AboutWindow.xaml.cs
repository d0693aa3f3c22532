using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using ShellContracts;

namespace ShellViews
{
    /// <summary>
    /// Product name, version and copyright.
    /// </summary>
    internal sealed partial class AboutWindow : WallBaseWindow, IAboutWindowView
    {
        public AboutWindow()
        {
            InitializeComponent();
            Title = WallGlobalInfo.LongName;
            ProductName.Text = WallGlobalInfo.LongName;
            ProductVersion.Text = typeof(AboutWindow).Assembly.GetName().Version.ToString(3);
            ProductCopyright.Text = WallGlobalInfo.Copyright;
        }
    }
}
