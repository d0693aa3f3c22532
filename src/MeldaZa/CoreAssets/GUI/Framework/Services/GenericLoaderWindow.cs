/*
 * Loader window whose text block shows a message, the localized loading string by default. Its
 * explicit interface methods simply call the class's own Show and Close.
 */
using System.Windows;
using MeldaZa.CoreAssets.Localizer;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    public sealed partial class GenericLoaderWindow : IGenericLoaderWindow
    {
        public GenericLoaderWindow()
        {
            this.InitializeComponent();
            this.LoadingContent = Strings.StringLoading;
        }

        public string LoadingContent
        {
            get { return this.ContentTextBlock.Text; }
            set { this.ContentTextBlock.Text = value; }
        }

        void IGenericLoaderWindow.Show()
        {
            this.Show();
        }

        void IGenericLoaderWindow.Close()
        {
            this.Close();
        }
    }
}
