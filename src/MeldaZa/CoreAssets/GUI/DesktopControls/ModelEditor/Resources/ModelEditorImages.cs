/*
 * Exposes the model editor's bundled PNG icons as static properties in three parallel forms: an
 * ImageSource, an Image control and a Uri. Every property forwards to a static helper inherited
 * from WpfResourcesHelper, passing this class's own type, the type of Constants and a file name.
 * The helpers decide how that file is located and loaded. The same thirty file names appear in the
 * same order in each group, so an icon added or renamed in one group is normally mirrored in the
 * other two.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor;
using MeldaZa.CoreAssets.GUI.SharedResources;
namespace MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor.Resources
{
    /// <summary>
    /// Sealed and holds only static members. It derives from WpfResourcesHelper so that the
    /// GetSource, GetImage and GetResourceUrl calls below resolve to its inherited static helpers
    /// without a type prefix.
    /// </summary>
    public sealed class ModelEditorImages : WpfResourcesHelper
    {
        /// <summary>
        /// Passed as the second argument to every helper call. It is the type of Constants from the
        /// model editor namespace, captured once when the class is first used.
        /// </summary>
        static readonly Type RootType = typeof(Constants);
        /// <summary>
        /// Passed as the first argument to every helper call. Both fields are read-only statics, so
        /// every property hands the helpers the same pair of types.
        /// </summary>
        static readonly Type OwnerType = typeof(ModelEditorImages);

        /// <summary>
        /// ImageSource group. Each getter is expression-bodied, so every read calls GetSource
        /// again. Nothing in this class stores the result, so any reuse depends on the helper.
        /// </summary>
        public static ImageSource AnchorMoveTopLeft_17X17 => GetSource(OwnerType, RootType, "AnchorMoveTopLeft_17x17.png");
        /// <summary>
        /// The string literal, not the property name, picks the file. Members use an uppercase X
        /// while file names use a lowercase x; for example, AnchorRotateTopLeft_17X17 reads
        /// AnchorRotateTopLeft_17x17.png. Keep the literal matching the file when renaming.
        /// </summary>
        public static ImageSource AnchorRotateTopLeft_17X17 => GetSource(OwnerType, RootType, "AnchorRotateTopLeft_17x17.png");
        public static ImageSource ArrowMoveLeft_16X14 => GetSource(OwnerType, RootType, "ArrowMoveLeft_16x14.png");
        /// <summary>
        /// Plain and Selected arrows come in pairs that share a size suffix, for callers that
        /// switch between the two states of the same arrow.
        /// </summary>
        public static ImageSource ArrowMoveLeftSelected_16X14 => GetSource(OwnerType, RootType, "ArrowMoveLeftSelected_16x14.png");
        public static ImageSource ArrowRotateLeft_16X14 => GetSource(OwnerType, RootType, "ArrowRotateLeft_16x14.png");
        public static ImageSource ArrowRotateLeftSelected_16X14 => GetSource(OwnerType, RootType, "ArrowRotateLeftSelected_16x14.png");
        /// <summary>
        /// Cube is offered at 24X24 and 32X32, but its Selected variant exists only at 32X32.
        /// </summary>
        public static ImageSource Cube_24X24 => GetSource(OwnerType, RootType, "Cube_24x24.png");
        public static ImageSource Cube_32X32 => GetSource(OwnerType, RootType, "Cube_32x32.png");
        public static ImageSource Cube_Selected_32X32 => GetSource(OwnerType, RootType, "Cube_Selected_32x32.png");
        /// <summary>
        /// Cut3DDiagram and both GuidePlane icons exist only at 24X24. Grid, Pan, Rotate3D and the
        /// zoom icons each come as a 24X24 and 32X32 pair.
        /// </summary>
        public static ImageSource Cut3DDiagram_24X24 => GetSource(OwnerType, RootType, "Cut3DDiagram_24x24.png");
        public static ImageSource Grid_24X24 => GetSource(OwnerType, RootType, "Grid_24x24.png");
        public static ImageSource Grid_32X32 => GetSource(OwnerType, RootType, "Grid_32x32.png");
        public static ImageSource GuidePlane_MM_24X24 => GetSource(OwnerType, RootType, "GuidePlane_MM_24x24.png");
        public static ImageSource GuidePlane_PM_24X24 => GetSource(OwnerType, RootType, "GuidePlane_PM_24x24.png");
        /// <summary>
        /// MoveCenter and RotateCenter are the only 14X14 icons; they sit apart in the list but
        /// form a matching pair.
        /// </summary>
        public static ImageSource MoveCenter_14X14 => GetSource(OwnerType, RootType, "MoveCenter_14x14.png");
        public static ImageSource Pan_24X24 => GetSource(OwnerType, RootType, "Pan_24x24.png");
        public static ImageSource Pan_32X32 => GetSource(OwnerType, RootType, "Pan_32x32.png");
        public static ImageSource Rotate3D_24X24 => GetSource(OwnerType, RootType, "Rotate3D_24x24.png");
        public static ImageSource Rotate3D_32X32 => GetSource(OwnerType, RootType, "Rotate3D_32x32.png");
        public static ImageSource RotateCenter_14X14 => GetSource(OwnerType, RootType, "RotateCenter_14x14.png");
        public static ImageSource ZoomIn_24X24 => GetSource(OwnerType, RootType, "ZoomIn_24x24.png");
        public static ImageSource ZoomIn_32X32 => GetSource(OwnerType, RootType, "ZoomIn_32x32.png");
        public static ImageSource ZoomOut_24X24 => GetSource(OwnerType, RootType, "ZoomOut_24x24.png");
        public static ImageSource ZoomOut_32X32 => GetSource(OwnerType, RootType, "ZoomOut_32x32.png");
        public static ImageSource ZoomToModel_24X24 => GetSource(OwnerType, RootType, "ZoomToModel_24x24.png");
        public static ImageSource ZoomToModel_32X32 => GetSource(OwnerType, RootType, "ZoomToModel_32x32.png");
        public static ImageSource ZoomToWindow_24X24 => GetSource(OwnerType, RootType, "ZoomToWindow_24x24.png");
        public static ImageSource ZoomToWindow_32X32 => GetSource(OwnerType, RootType, "ZoomToWindow_32x32.png");
        public static ImageSource ZoomToWorkspace_24X24 => GetSource(OwnerType, RootType, "ZoomToWorkspace_24x24.png");
        /// <summary>
        /// Last ImageSource entry. The Image group below repeats this exact list in the same order.
        /// </summary>
        public static ImageSource ZoomToWorkspace_32X32 => GetSource(OwnerType, RootType, "ZoomToWorkspace_32x32.png");

        /// <summary>
        /// Image group: the same file names with an _Image suffix, each read calling GetImage for a
        /// System.Windows.Controls.Image. A WPF Image is a UI element that can sit in only one
        /// parent at a time, so whether one read can be shared across places depends on whether
        /// GetImage returns a new instance.
        /// </summary>
        public static Image AnchorMoveTopLeft_17X17_Image => GetImage(OwnerType, RootType, "AnchorMoveTopLeft_17x17.png");
        public static Image AnchorRotateTopLeft_17X17_Image => GetImage(OwnerType, RootType, "AnchorRotateTopLeft_17x17.png");
        public static Image ArrowMoveLeft_16X14_Image => GetImage(OwnerType, RootType, "ArrowMoveLeft_16x14.png");
        public static Image ArrowMoveLeftSelected_16X14_Image => GetImage(OwnerType, RootType, "ArrowMoveLeftSelected_16x14.png");
        public static Image ArrowRotateLeft_16X14_Image => GetImage(OwnerType, RootType, "ArrowRotateLeft_16x14.png");
        public static Image ArrowRotateLeftSelected_16X14_Image => GetImage(OwnerType, RootType, "ArrowRotateLeftSelected_16x14.png");
        public static Image Cube_24X24_Image => GetImage(OwnerType, RootType, "Cube_24x24.png");
        public static Image Cube_32X32_Image => GetImage(OwnerType, RootType, "Cube_32x32.png");
        /// <summary>
        /// Like its ImageSource counterpart, the selected cube exists only at 32X32, so there is no
        /// 24X24 selected Image to fall back to.
        /// </summary>
        public static Image Cube_Selected_32X32_Image => GetImage(OwnerType, RootType, "Cube_Selected_32x32.png");
        public static Image Cut3DDiagram_24X24_Image => GetImage(OwnerType, RootType, "Cut3DDiagram_24x24.png");
        public static Image Grid_24X24_Image => GetImage(OwnerType, RootType, "Grid_24x24.png");
        public static Image Grid_32X32_Image => GetImage(OwnerType, RootType, "Grid_32x32.png");
        public static Image GuidePlane_MM_24X24_Image => GetImage(OwnerType, RootType, "GuidePlane_MM_24x24.png");
        public static Image GuidePlane_PM_24X24_Image => GetImage(OwnerType, RootType, "GuidePlane_PM_24x24.png");
        /// <summary>
        /// The 14X14 MoveCenter and RotateCenter entries keep the same positions as in the
        /// ImageSource group.
        /// </summary>
        public static Image MoveCenter_14X14_Image => GetImage(OwnerType, RootType, "MoveCenter_14x14.png");
        public static Image Pan_24X24_Image => GetImage(OwnerType, RootType, "Pan_24x24.png");
        public static Image Pan_32X32_Image => GetImage(OwnerType, RootType, "Pan_32x32.png");
        public static Image Rotate3D_24X24_Image => GetImage(OwnerType, RootType, "Rotate3D_24x24.png");
        public static Image Rotate3D_32X32_Image => GetImage(OwnerType, RootType, "Rotate3D_32x32.png");
        public static Image RotateCenter_14X14_Image => GetImage(OwnerType, RootType, "RotateCenter_14x14.png");
        public static Image ZoomIn_24X24_Image => GetImage(OwnerType, RootType, "ZoomIn_24x24.png");
        public static Image ZoomIn_32X32_Image => GetImage(OwnerType, RootType, "ZoomIn_32x32.png");
        public static Image ZoomOut_24X24_Image => GetImage(OwnerType, RootType, "ZoomOut_24x24.png");
        public static Image ZoomOut_32X32_Image => GetImage(OwnerType, RootType, "ZoomOut_32x32.png");
        public static Image ZoomToModel_24X24_Image => GetImage(OwnerType, RootType, "ZoomToModel_24x24.png");
        public static Image ZoomToModel_32X32_Image => GetImage(OwnerType, RootType, "ZoomToModel_32x32.png");
        public static Image ZoomToWindow_24X24_Image => GetImage(OwnerType, RootType, "ZoomToWindow_24x24.png");
        public static Image ZoomToWindow_32X32_Image => GetImage(OwnerType, RootType, "ZoomToWindow_32x32.png");
        public static Image ZoomToWorkspace_24X24_Image => GetImage(OwnerType, RootType, "ZoomToWorkspace_24x24.png");
        /// <summary>
        /// Last Image entry. The Uri group below repeats the list once more.
        /// </summary>
        public static Image ZoomToWorkspace_32X32_Image => GetImage(OwnerType, RootType, "ZoomToWorkspace_32x32.png");

        /// <summary>
        /// Uri group: the same names with a _Uri suffix. Each read returns whatever GetResourceUrl
        /// builds for the file from the same owner type, root type and file name, rather than a
        /// loaded image.
        /// </summary>
        public static Uri AnchorMoveTopLeft_17X17_Uri => GetResourceUrl(OwnerType, RootType, "AnchorMoveTopLeft_17x17.png");
        public static Uri AnchorRotateTopLeft_17X17_Uri => GetResourceUrl(OwnerType, RootType, "AnchorRotateTopLeft_17x17.png");
        public static Uri ArrowMoveLeft_16X14_Uri => GetResourceUrl(OwnerType, RootType, "ArrowMoveLeft_16x14.png");
        public static Uri ArrowMoveLeftSelected_16X14_Uri => GetResourceUrl(OwnerType, RootType, "ArrowMoveLeftSelected_16x14.png");
        public static Uri ArrowRotateLeft_16X14_Uri => GetResourceUrl(OwnerType, RootType, "ArrowRotateLeft_16x14.png");
        public static Uri ArrowRotateLeftSelected_16X14_Uri => GetResourceUrl(OwnerType, RootType, "ArrowRotateLeftSelected_16x14.png");
        public static Uri Cube_24X24_Uri => GetResourceUrl(OwnerType, RootType, "Cube_24x24.png");
        public static Uri Cube_32X32_Uri => GetResourceUrl(OwnerType, RootType, "Cube_32x32.png");
        public static Uri Cube_Selected_32X32_Uri => GetResourceUrl(OwnerType, RootType, "Cube_Selected_32x32.png");
        public static Uri Cut3DDiagram_24X24_Uri => GetResourceUrl(OwnerType, RootType, "Cut3DDiagram_24x24.png");
        public static Uri Grid_24X24_Uri => GetResourceUrl(OwnerType, RootType, "Grid_24x24.png");
        public static Uri Grid_32X32_Uri => GetResourceUrl(OwnerType, RootType, "Grid_32x32.png");
        public static Uri GuidePlane_MM_24X24_Uri => GetResourceUrl(OwnerType, RootType, "GuidePlane_MM_24x24.png");
        public static Uri GuidePlane_PM_24X24_Uri => GetResourceUrl(OwnerType, RootType, "GuidePlane_PM_24x24.png");
        /// <summary>
        /// As in the other groups, only the string literal decides the file; the 14X14 suffix in
        /// the member name has no effect on the lookup.
        /// </summary>
        public static Uri MoveCenter_14X14_Uri => GetResourceUrl(OwnerType, RootType, "MoveCenter_14x14.png");
        public static Uri Pan_24X24_Uri => GetResourceUrl(OwnerType, RootType, "Pan_24x24.png");
        public static Uri Pan_32X32_Uri => GetResourceUrl(OwnerType, RootType, "Pan_32x32.png");
        public static Uri Rotate3D_24X24_Uri => GetResourceUrl(OwnerType, RootType, "Rotate3D_24x24.png");
        public static Uri Rotate3D_32X32_Uri => GetResourceUrl(OwnerType, RootType, "Rotate3D_32x32.png");
        public static Uri RotateCenter_14X14_Uri => GetResourceUrl(OwnerType, RootType, "RotateCenter_14x14.png");
        public static Uri ZoomIn_24X24_Uri => GetResourceUrl(OwnerType, RootType, "ZoomIn_24x24.png");
        public static Uri ZoomIn_32X32_Uri => GetResourceUrl(OwnerType, RootType, "ZoomIn_32x32.png");
        public static Uri ZoomOut_24X24_Uri => GetResourceUrl(OwnerType, RootType, "ZoomOut_24x24.png");
        public static Uri ZoomOut_32X32_Uri => GetResourceUrl(OwnerType, RootType, "ZoomOut_32x32.png");
        public static Uri ZoomToModel_24X24_Uri => GetResourceUrl(OwnerType, RootType, "ZoomToModel_24x24.png");
        public static Uri ZoomToModel_32X32_Uri => GetResourceUrl(OwnerType, RootType, "ZoomToModel_32x32.png");
        public static Uri ZoomToWindow_24X24_Uri => GetResourceUrl(OwnerType, RootType, "ZoomToWindow_24x24.png");
        public static Uri ZoomToWindow_32X32_Uri => GetResourceUrl(OwnerType, RootType, "ZoomToWindow_32x32.png");
        public static Uri ZoomToWorkspace_24X24_Uri => GetResourceUrl(OwnerType, RootType, "ZoomToWorkspace_24x24.png");
        /// <summary>
        /// Last Uri entry. A new icon added here normally also gets matching ImageSource and Image
        /// properties above.
        /// </summary>
        public static Uri ZoomToWorkspace_32X32_Uri => GetResourceUrl(OwnerType, RootType, "ZoomToWorkspace_32x32.png");
    }
}
