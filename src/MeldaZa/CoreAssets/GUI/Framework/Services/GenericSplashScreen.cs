/*
 * Shows an image resource from a given assembly in a borderless, topmost window sized to the
 * image, and closes it on a left click. Show either builds and shows the window at once or queues
 * that work on the application dispatcher. The window is built only once, in InitWindow. The
 * closed flag never goes back to false, so after Close both Show and any ShowImpl still queued do
 * nothing. Errors are logged if a logger was given and are never rethrown.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Logger;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// Implementación de splash-screen genérica: simplemente carga una imágen incrustada en un assembly, la centra en la pantalla y gestiona su click para desaparecer.
    /// </summary>
    public sealed class GenericSplashScreen : IGenericLoaderWindow
    {
        private readonly Assembly resourceAssembly;
        private readonly string resourceName;
        private readonly ILogger logger;
        /// <summary>
        /// True shows the window synchronously on the calling thread; false queues it on the
        /// application dispatcher.
        /// </summary>
        private readonly bool immediate;
        /// <summary>
        /// Set once by Close and never reset, so a closed splash screen cannot be shown again.
        /// </summary>
        private bool closed;
        private Window window;

        public GenericSplashScreen(Assembly resourceAssembly, string resourceName, ILogger logger) : this(
            resourceAssembly, resourceName, logger, false)
        {
        }

        public GenericSplashScreen(Assembly resourceAssembly, string resourceName, ILogger logger, bool immediate)
        {
            this.resourceAssembly = resourceAssembly ?? throw new ArgumentNullException(nameof(resourceAssembly));
            this.resourceName = resourceName ?? throw new ArgumentNullException(nameof(resourceName));
            // The logger may be null; LogError then drops the exception.
            this.logger = logger;
            this.immediate = immediate;
        }

        #region IGenericLoaderWindow Members

        /// <summary>
        /// This implementation has no text to change, so reading or setting it throws
        /// NotSupportedException.
        /// </summary>
        public string LoadingContent
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public void Show()
        {
            if (this.closed)
            {
                return;
            }

            try
            {
                if (this.immediate)
                {
                    this.ShowImpl();
                }
                else
                {
                    // BeginInvoke returns without waiting, so Close may run before ShowImpl does;
                    // ShowImpl therefore checks the flag again.
                    Application.Current.Dispatcher
                        .BeginInvoke(new Action(this.ShowImpl));
                }
            }
            catch (Exception x)
            {
                this.LogError(x);
            }
        }

        public void Close()
        {
            var tempWindow = this.window;
            if (this.closed)
            {
                return;
            }

            this.closed = true;
            // If Close comes before the queued show has built the window, setting the flag is
            // enough: ShowImpl will then return early.
            if (tempWindow == null)
            {
                return;
            }

            try
            {
                // Invoke blocks until the window has been hidden and closed on the dispatcher
                // thread; the inner catch logs failures that happen inside that call.
                Application.Current.Dispatcher.Invoke(
                    new Action(
                        () =>
                        {
                            try
                            {
                                tempWindow.Visibility = Visibility.Collapsed;
                                tempWindow.Close();
                            }
                            catch (Exception x)
                            {
                                LogError(x);
                            }
                        }));
            }
            catch (Exception x)
            {
                this.LogError(x);
            }
        }

        #endregion

        private void ShowImpl()
        {
            // Checked again because this may run later on the dispatcher, after Close.
            if (this.closed)
            {
                return;
            }

            try
            {
                this.InitWindow();
                this.window.Show();
            }
            catch (Exception x)
            {
                this.LogError(x);
            }
        }

        private void LogError(Exception exception)
        {
            this.logger?.Log(LoggingLevel.Error, exception);
        }


        private void InitWindow()
        {
            // Builds the window only on the first call; later calls reuse it.
            if (this.window != null)
            {
                return;
            }

            var source = new Uri(
                "pack://application:,,,/{0};component/{1}".FormatWith(
                    this.resourceAssembly.GetName().Name, this.resourceName),
                UriKind.RelativeOrAbsolute);

            // Borderless, topmost, centred and not resizable; SizeToContent makes the window
            // exactly as large as the image.
            window = new Window
            {
                Topmost = true,
                BorderThickness = new Thickness(0),
                WindowStyle = WindowStyle.None,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ResizeMode = ResizeMode.NoResize,
                IsHitTestVisible = true,
                SizeToContent = SizeToContent.WidthAndHeight,
                Content = this.ImageFromStream(source)
            };
        }

        private Image ImageFromStream(Uri stream)
        {
            var tempImage = new BitmapImage();
            // BitmapImage properties must be set between BeginInit and EndInit; the size read
            // below is only available after EndInit.
            tempImage.BeginInit();
            tempImage.UriSource = stream;
            tempImage.CacheOption = BitmapCacheOption.None;
            tempImage.EndInit();

            // Min and max are pinned to the image size, so layout cannot stretch or shrink the
            // image.
            var workingImage = new Image
            {
                Source = tempImage,
                Width = tempImage.Width,
                Height = tempImage.Height,
                SnapsToDevicePixels = true,
                UseLayoutRounding = true,
                MinWidth = tempImage.Width,
                MaxWidth = tempImage.Width,
                MinHeight = tempImage.Height,
                MaxHeight = tempImage.Height
            };

            workingImage.MouseLeftButtonDown +=
                this.Image_MouseLeftButtonDown;

            return workingImage;
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var tempSender = sender as Image;
            if (tempSender != null)
            {
                // The handler removes itself before closing, so repeated clicks do not call it
                // again.
                tempSender.MouseLeftButtonDown -=
                    this.Image_MouseLeftButtonDown;
            }

            this.Close();
        }
    }
}
