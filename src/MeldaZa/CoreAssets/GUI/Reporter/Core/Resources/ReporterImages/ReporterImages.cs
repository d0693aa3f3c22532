/*
 * Serves a fixed list of 24 PNG icons stored as WPF resources. Each icon comes in three forms: an
 * ImageSource, an Image control and a resource Uri, each from a static helper inherited from
 * WpfResourcesHelper. Every getter passes the same two types plus a literal file name, so that
 * file name alone decides which resource is used. The getters keep nothing between calls, so any
 * caching or reuse of instances is up to the helper. The three blocks list the same file names in
 * the same order.
 */
namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Resources.ReporterImages
{
    using System.Windows.Controls;
    using System.Windows.Media;
    using MeldaZa.CoreAssets.GUI.SharedResources;

    public sealed class ReporterImages : WpfResourcesHelper
    {
        /// <summary>
        /// RootType and OwnerType both hold this class's type, and every getter passes both.
        /// Changing either one changes the lookup for all 72 properties at once.
        /// </summary>
        static readonly System.Type RootType = typeof(ReporterImages);
        static readonly System.Type OwnerType = typeof(ReporterImages);

        /// <summary>
        /// ImageSource group. Property names spell the size with a capital X, but the file names
        /// use a lower-case x. The string has to match the stored file exactly, while the property
        /// name is only what callers use.
        /// </summary>
        public static ImageSource ApplyMaximumColumnWidth_32X32

        {
            get { return GetSource(OwnerType, RootType, "ApplyMaximumColumnWidth_32x32.png"); }
        }

        /// <summary>
        /// The size is part of the file name, so offering another size of the same icon needs
        /// another file and another property.
        /// </summary>
        public static ImageSource CollapseExplorer_24X24

        {
            get { return GetSource(OwnerType, RootType, "CollapseExplorer_24x24.png"); }
        }

        /// <summary>
        /// Notes icons are the only 16x16 ones, and CollapseNotes pairs with ExpandNotes below.
        /// </summary>
        public static ImageSource CollapseNotes_16X16

        {
            get { return GetSource(OwnerType, RootType, "CollapseNotes_16x16.png"); }
        }

        public static ImageSource Copy_24X24

        {
            get { return GetSource(OwnerType, RootType, "Copy_24x24.png"); }
        }

        /// <summary>
        /// CSV, Excel and Text are the three 48x48 icons. The rest are 16, 24 or 32.
        /// </summary>
        public static ImageSource CSV_48X48

        {
            get { return GetSource(OwnerType, RootType, "CSV_48x48.png"); }
        }

        public static ImageSource Excel_48X48

        {
            get { return GetSource(OwnerType, RootType, "Excel_48x48.png"); }
        }

        /// <summary>
        /// Pairs with CollapseExplorer at the same 24x24 size.
        /// </summary>
        public static ImageSource ExpandExplorer_24X24

        {
            get { return GetSource(OwnerType, RootType, "ExpandExplorer_24x24.png"); }
        }

        public static ImageSource ExpandNotes_16X16

        {
            get { return GetSource(OwnerType, RootType, "ExpandNotes_16x16.png"); }
        }

        /// <summary>
        /// A separate 32x32 file, distinct from the 24x24 expand and collapse explorer icons.
        /// </summary>
        public static ImageSource Explorer_32X32

        {
            get { return GetSource(OwnerType, RootType, "Explorer_32x32.png"); }
        }

        public static ImageSource Export_32X32

        {
            get { return GetSource(OwnerType, RootType, "Export_32x32.png"); }
        }

        /// <summary>
        /// Loads its own file, not the Export image.
        /// </summary>
        public static ImageSource ExportResults_32X32

        {
            get { return GetSource(OwnerType, RootType, "ExportResults_32x32.png"); }
        }

        /// <summary>
        /// The three Fit icons are separate 32x32 files, one per file name.
        /// </summary>
        public static ImageSource FitColumnWidth_32X32

        {
            get { return GetSource(OwnerType, RootType, "FitColumnWidth_32x32.png"); }
        }

        public static ImageSource FitOneFullPage_32X32

        {
            get { return GetSource(OwnerType, RootType, "FitOneFullPage_32x32.png"); }
        }

        public static ImageSource FitToWindowWidth_32X32

        {
            get { return GetSource(OwnerType, RootType, "FitToWindowWidth_32x32.png"); }
        }

        /// <summary>
        /// PageDown and PageUp form a 32x32 pair.
        /// </summary>
        public static ImageSource PageDown_32X32

        {
            get { return GetSource(OwnerType, RootType, "PageDown_32x32.png"); }
        }

        public static ImageSource PageUp_32X32

        {
            get { return GetSource(OwnerType, RootType, "PageUp_32x32.png"); }
        }

        public static ImageSource Pan_32X32

        {
            get { return GetSource(OwnerType, RootType, "Pan_32x32.png"); }
        }

        public static ImageSource Print_32X32

        {
            get { return GetSource(OwnerType, RootType, "Print_32x32.png"); }
        }

        /// <summary>
        /// PrintSetup is a separate file from Print, at the same size.
        /// </summary>
        public static ImageSource PrintSetup_32X32

        {
            get { return GetSource(OwnerType, RootType, "PrintSetup_32x32.png"); }
        }

        public static ImageSource Settings_32X32

        {
            get { return GetSource(OwnerType, RootType, "Settings_32x32.png"); }
        }

        public static ImageSource Text_48X48

        {
            get { return GetSource(OwnerType, RootType, "Text_48x48.png"); }
        }

        /// <summary>
        /// TextSelection is 32x32, unlike the 48x48 Text icon just above.
        /// </summary>
        public static ImageSource TextSelection_32X32

        {
            get { return GetSource(OwnerType, RootType, "TextSelection_32x32.png"); }
        }

        /// <summary>
        /// ZoomIn pairs with ZoomOut, which ends the ImageSource group.
        /// </summary>
        public static ImageSource ZoomIn_32X32

        {
            get { return GetSource(OwnerType, RootType, "ZoomIn_32x32.png"); }
        }

        public static ImageSource ZoomOut_32X32

        {
            get { return GetSource(OwnerType, RootType, "ZoomOut_32x32.png"); }
        }


        /// <summary>
        /// Image group. Each getter asks GetImage for a System.Windows.Controls.Image. A WPF
        /// element can have only one parent at a time, while the ImageSource form can be assigned
        /// to any number of elements.
        /// </summary>
        public static Image ApplyMaximumColumnWidth_32X32_Image

        {
            get { return GetImage(OwnerType, RootType, "ApplyMaximumColumnWidth_32x32.png"); }
        }

        public static Image CollapseExplorer_24X24_Image

        {
            get { return GetImage(OwnerType, RootType, "CollapseExplorer_24x24.png"); }
        }

        public static Image CollapseNotes_16X16_Image

        {
            get { return GetImage(OwnerType, RootType, "CollapseNotes_16x16.png"); }
        }

        public static Image Copy_24X24_Image

        {
            get { return GetImage(OwnerType, RootType, "Copy_24x24.png"); }
        }

        /// <summary>
        /// Reads the same CSV_48x48.png as CSV_48X48, only wrapped in an Image.
        /// </summary>
        public static Image CSV_48X48_Image

        {
            get { return GetImage(OwnerType, RootType, "CSV_48x48.png"); }
        }

        public static Image Excel_48X48_Image

        {
            get { return GetImage(OwnerType, RootType, "Excel_48x48.png"); }
        }

        public static Image ExpandExplorer_24X24_Image

        {
            get { return GetImage(OwnerType, RootType, "ExpandExplorer_24x24.png"); }
        }

        public static Image ExpandNotes_16X16_Image

        {
            get { return GetImage(OwnerType, RootType, "ExpandNotes_16x16.png"); }
        }

        public static Image Explorer_32X32_Image

        {
            get { return GetImage(OwnerType, RootType, "Explorer_32x32.png"); }
        }

        public static Image Export_32X32_Image

        {
            get { return GetImage(OwnerType, RootType, "Export_32x32.png"); }
        }

        public static Image ExportResults_32X32_Image

        {
            get { return GetImage(OwnerType, RootType, "ExportResults_32x32.png"); }
        }

        public static Image FitColumnWidth_32X32_Image

        {
            get { return GetImage(OwnerType, RootType, "FitColumnWidth_32x32.png"); }
        }

        public static Image FitOneFullPage_32X32_Image

        {
            get { return GetImage(OwnerType, RootType, "FitOneFullPage_32x32.png"); }
        }

        public static Image FitToWindowWidth_32X32_Image

        {
            get { return GetImage(OwnerType, RootType, "FitToWindowWidth_32x32.png"); }
        }

        /// <summary>
        /// Same file name as PageDown_32X32, so both forms show the same picture.
        /// </summary>
        public static Image PageDown_32X32_Image

        {
            get { return GetImage(OwnerType, RootType, "PageDown_32x32.png"); }
        }

        public static Image PageUp_32X32_Image

        {
            get { return GetImage(OwnerType, RootType, "PageUp_32x32.png"); }
        }

        public static Image Pan_32X32_Image

        {
            get { return GetImage(OwnerType, RootType, "Pan_32x32.png"); }
        }

        public static Image Print_32X32_Image

        {
            get { return GetImage(OwnerType, RootType, "Print_32x32.png"); }
        }

        public static Image PrintSetup_32X32_Image

        {
            get { return GetImage(OwnerType, RootType, "PrintSetup_32x32.png"); }
        }

        public static Image Settings_32X32_Image

        {
            get { return GetImage(OwnerType, RootType, "Settings_32x32.png"); }
        }

        public static Image Text_48X48_Image

        {
            get { return GetImage(OwnerType, RootType, "Text_48x48.png"); }
        }

        public static Image TextSelection_32X32_Image

        {
            get { return GetImage(OwnerType, RootType, "TextSelection_32x32.png"); }
        }

        public static Image ZoomIn_32X32_Image

        {
            get { return GetImage(OwnerType, RootType, "ZoomIn_32x32.png"); }
        }

        /// <summary>
        /// Last entry of the Image group, matching ZoomOut_32X32 by file name.
        /// </summary>
        public static Image ZoomOut_32X32_Image

        {
            get { return GetImage(OwnerType, RootType, "ZoomOut_32x32.png"); }
        }


        /// <summary>
        /// Uri group. GetResourceUrl gets the same two types and file names, giving the location of
        /// a resource, not a loaded picture.
        /// </summary>
        public static System.Uri ApplyMaximumColumnWidth_32X32_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "ApplyMaximumColumnWidth_32x32.png"); }
        }

        public static System.Uri CollapseExplorer_24X24_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "CollapseExplorer_24x24.png"); }
        }

        public static System.Uri CollapseNotes_16X16_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "CollapseNotes_16x16.png"); }
        }

        /// <summary>
        /// Copy is one of two 24x24 icons with a Uri form, next to CollapseExplorer and
        /// ExpandExplorer.
        /// </summary>
        public static System.Uri Copy_24X24_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "Copy_24x24.png"); }
        }

        public static System.Uri CSV_48X48_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "CSV_48x48.png"); }
        }

        public static System.Uri Excel_48X48_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "Excel_48x48.png"); }
        }

        public static System.Uri ExpandExplorer_24X24_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "ExpandExplorer_24x24.png"); }
        }

        public static System.Uri ExpandNotes_16X16_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "ExpandNotes_16x16.png"); }
        }

        public static System.Uri Explorer_32X32_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "Explorer_32x32.png"); }
        }

        public static System.Uri Export_32X32_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "Export_32x32.png"); }
        }

        /// <summary>
        /// Uri for ExportResults_32x32.png, not for Export_32x32.png.
        /// </summary>
        public static System.Uri ExportResults_32X32_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "ExportResults_32x32.png"); }
        }

        public static System.Uri FitColumnWidth_32X32_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "FitColumnWidth_32x32.png"); }
        }

        public static System.Uri FitOneFullPage_32X32_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "FitOneFullPage_32x32.png"); }
        }

        public static System.Uri FitToWindowWidth_32X32_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "FitToWindowWidth_32x32.png"); }
        }

        public static System.Uri PageDown_32X32_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "PageDown_32x32.png"); }
        }

        public static System.Uri PageUp_32X32_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "PageUp_32x32.png"); }
        }

        public static System.Uri Pan_32X32_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "Pan_32x32.png"); }
        }

        /// <summary>
        /// Print's Uri matches the file that Print_32X32 and Print_32X32_Image load.
        /// </summary>
        public static System.Uri Print_32X32_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "Print_32x32.png"); }
        }

        public static System.Uri PrintSetup_32X32_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "PrintSetup_32x32.png"); }
        }

        public static System.Uri Settings_32X32_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "Settings_32x32.png"); }
        }

        public static System.Uri Text_48X48_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "Text_48x48.png"); }
        }

        public static System.Uri TextSelection_32X32_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "TextSelection_32x32.png"); }
        }

        public static System.Uri ZoomIn_32X32_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "ZoomIn_32x32.png"); }
        }

        /// <summary>
        /// To add an icon, add one property to each of the three blocks with the same file name
        /// string, and store the file where the helper looks for it.
        /// </summary>
        public static System.Uri ZoomOut_32X32_Uri

        {
            get { return GetResourceUrl(OwnerType, RootType, "ZoomOut_32x32.png"); }
        }
    }
}
