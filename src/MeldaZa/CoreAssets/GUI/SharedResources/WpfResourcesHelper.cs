using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MeldaZa.CoreAssets.GUI.SharedResources
{
    /// <summary>
    /// Images compiled into the assembly as WPF resources. An image sits in the folder of the
    /// namespace of its catalogue class (the owner type), in the assembly of the root type.
    /// </summary>
    public abstract class WpfResourcesHelper
    {
        public static Uri GetResourceUrl(Type ownerType, Type rootType, string fileName)
        {
            var folder = ownerType.Namespace.Replace('.', '/');
            return new Uri("pack://application:,,,/" + rootType.Assembly.GetName().Name + ";component/" + folder + "/" + fileName, UriKind.Absolute);
        }

        /// <summary>
        /// Null when the image is not among the resources.
        /// </summary>
        public static ImageSource GetSource(Type ownerType, Type rootType, string fileName)
        {
            try
            {
                return new BitmapImage(GetResourceUrl(ownerType, rootType, fileName));
            }
            catch (IOException)
            {
                return null;
            }
        }

        public static Image GetImage(Type ownerType, Type rootType, string fileName)
        {
            return new Image { Source = GetSource(ownerType, rootType, fileName) };
        }

        /// <summary>
        /// An image from encoded bytes (PNG, JPEG, ...), loaded at once so the bytes can go.
        /// </summary>
        public static BitmapImage LoadImage(byte[] data)
        {
            var image = new BitmapImage();
            using (var stream = new MemoryStream(data))
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }

            image.Freeze();
            return image;
        }
    }
}
