/*
 * Gives static, typed access to a fixed set of PNG resources, each reachable in three forms: an
 * ImageSource from GetSource, an Image element from GetImage, and a Uri from GetResourceUrl, all
 * inherited from WpfResourcesHelper. Each getter passes the same two static Type values, OwnerType
 * and RootType, plus one file-name literal, so the helper alone decides how that name becomes a
 * resource location and what object comes back. The class keeps no state besides those two Types,
 * so getters do not affect one another and may be called in any order. The three blocks each hold
 * 127 properties over the same file names, so adding, renaming or dropping an image means touching
 * one property in each block.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace MeldaZa.Products.Wall.Resources.Images
{
    /// <summary>
    /// Derives from WpfResourcesHelper to reach its GetSource, GetImage and GetResourceUrl helpers.
    /// All members are static, so callers write WallImages.Copy_24X24 and never create an instance.
    /// Being internal, these lookups serve only the declaring assembly.
    /// </summary>
    internal sealed class WallImages : MeldaZa.CoreAssets.GUI.SharedResources.WpfResourcesHelper
    {
        /// <summary>
        /// Second argument of every helper call in this class, so all 381 getters depend on this
        /// one field. Static readonly initializers run before the first static member is used, so
        /// no getter can see it unset. Pointing it at a different type changes what every lookup
        /// receives at once.
        /// </summary>
        private static readonly Type RootType = typeof(App);
        /// <summary>
        /// First argument of every helper call. It is this class's own type, so moving WallImages
        /// to another namespace or assembly changes the value each lookup passes, even though no
        /// literal changes. It is set once and never reassigned.
        /// </summary>
        private static readonly Type OwnerType = typeof(WallImages);

        /// <summary>
        /// Start of the ImageSource block. Each property returns whatever GetSource yields for its
        /// literal. No field here stores the result, so every read calls the helper again; whether
        /// that reuses an earlier object is up to WpfResourcesHelper. Property names write the
        /// numeric suffix with an uppercase X while the literals use a lowercase x, so
        /// ActivatorLogo_180X280 asks for ActivatorLogo_180x280.png. Search by the literal, not the
        /// property name, when looking for a file.
        /// </summary>
        public static ImageSource ActivatorLogo_180X280
        {
          get
          {
            // The literal is the only link to the PNG. Renaming the property leaves the lookup as
            // it is, but renaming the file means editing this string and its twins in
            // ActivatorLogo_180X280_Image and ActivatorLogo_180X280_Uri.
            return GetSource(OwnerType, RootType, "ActivatorLogo_180x280.png");
          }
        }

        /// <summary>
        /// Shares its literal with AddToReport_24X24_Image and AddToReport_24X24_Uri. If one of the
        /// three spellings drifts, the three forms ask the helper for different files.
        /// </summary>
        public static ImageSource AddToReport_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "AddToReport_24x24.png");
          }
        }

        /// <summary>
        /// AlignHorizontal and AlignVertical are separate files, each offered only with the 24x24
        /// suffix. A caller wanting another suffix has no property for it until one is added to all
        /// three blocks.
        /// </summary>
        public static ImageSource AlignHorizontal_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "AlignHorizontal_24x24.png");
          }
        }

        public static ImageSource AlignVertical_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "AlignVertical_24x24.png");
          }
        }

        /// <summary>
        /// Arrow_16X16 and ArrowDown_11X12 are distinct literals with distinct suffixes; ArrowDown
        /// is not a rotated form of Arrow produced in code.
        /// </summary>
        public static ImageSource Arrow_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "Arrow_16x16.png");
          }
        }

        /// <summary>
        /// 11x12 is the only suffix here with a number below 16, and its numbers differ. The
        /// literal keeps 11 first, so writing 12x11 would ask the helper for a name that no other
        /// property uses.
        /// </summary>
        public static ImageSource ArrowDown_11X12
        {
          get
          {
            return GetSource(OwnerType, RootType, "ArrowDown_11x12.png");
          }
        }

        /// <summary>
        /// BringForward and BringToFront here, and SendBackward and SendToBack further down, are
        /// four independent literals with the 24x24 suffix. Each needs its own entry in every
        /// block.
        /// </summary>
        public static ImageSource BringForward_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "BringForward_24x24.png");
          }
        }

        /// <summary>
        /// Differs from BringForward_24X24 only in its file name. Both go through the same
        /// OwnerType and RootType, so a mix-up between them is just a mix-up of literals.
        /// </summary>
        public static ImageSource BringToFront_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "BringToFront_24x24.png");
          }
        }

        /// <summary>
        /// Circle, Circle2Points and Circle3Points are three separate files with the same 24x24
        /// suffix. The digit sits inside the base name, not in the suffix.
        /// </summary>
        public static ImageSource Circle_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Circle_24x24.png");
          }
        }

        public static ImageSource Circle2Points_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Circle2Points_24x24.png");
          }
        }

        /// <summary>
        /// The last of the three Circle variants. Its literal puts "3Points" before the suffix, so
        /// Circle3Points_24x24.png is the exact name looked up.
        /// </summary>
        public static ImageSource Circle3Points_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Circle3Points_24x24.png");
          }
        }

        /// <summary>
        /// Collapse_16X16 and CollapseExplorer_24X24 are separate files with different suffixes;
        /// one cannot stand in for the other. The Expand pair below mirrors them with the same two
        /// suffixes.
        /// </summary>
        public static ImageSource Collapse_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "Collapse_16x16.png");
          }
        }

        public static ImageSource CollapseExplorer_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "CollapseExplorer_24x24.png");
          }
        }

        /// <summary>
        /// Contour exists with two suffixes, 24x24 here and 32x32 next. A caller chooses between
        /// them by choosing the property, because the suffix is part of the literal handed to the
        /// helper.
        /// </summary>
        public static ImageSource Contour_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Contour_24x24.png");
          }
        }

        /// <summary>
        /// Same base name as Contour_24X24 but a different literal, so the helper receives
        /// Contour_32x32.png.
        /// </summary>
        public static ImageSource Contour_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "Contour_32x32.png");
          }
        }

        /// <summary>
        /// Copy has only the 24x24 suffix. A 16x16 variant would need a new literal and new
        /// properties in all three blocks.
        /// </summary>
        public static ImageSource Copy_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Copy_24x24.png");
          }
        }

        /// <summary>
        /// DataGridAutoFit, DataGridExport, DataGridImport and DataGridMaximize share the DataGrid
        /// prefix and the 16x16 suffix. Each is still a separate literal and lookup.
        /// </summary>
        public static ImageSource DataGridAutoFit_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "DataGridAutoFit_16x16.png");
          }
        }

        /// <summary>
        /// DataGridExport_16x16.png is distinct from FileExport_16x16.png and PrintExport_24x24.png
        /// further down, despite the shared word in the names.
        /// </summary>
        public static ImageSource DataGridExport_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "DataGridExport_16x16.png");
          }
        }

        /// <summary>
        /// DataGridImport_16x16.png is a different literal from FileImport_16x16.png, so both files
        /// must be present for both properties to resolve.
        /// </summary>
        public static ImageSource DataGridImport_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "DataGridImport_16x16.png");
          }
        }

        public static ImageSource DataGridMaximize_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "DataGridMaximize_16x16.png");
          }
        }

        /// <summary>
        /// Define is offered only with the 32x32 suffix.
        /// </summary>
        public static ImageSource Define_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "Define_32x32.png");
          }
        }

        /// <summary>
        /// Delete comes in four literals: Delete_16x16, Delete_24x24, DeleteGray_16x16 and
        /// DeleteWhite_16x16. Color variants are separate files, not a tint applied in this class.
        /// </summary>
        public static ImageSource Delete_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "Delete_16x16.png");
          }
        }

        /// <summary>
        /// The 24x24 Delete variant. Same base name as Delete_16X16, but the helper gets a
        /// different string.
        /// </summary>
        public static ImageSource Delete_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Delete_24x24.png");
          }
        }

        /// <summary>
        /// DeleteGray and DeleteWhite below share the 16x16 suffix with Delete_16X16 but are their
        /// own files. Changing one leaves the others unchanged.
        /// </summary>
        public static ImageSource DeleteGray_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "DeleteGray_16x16.png");
          }
        }

        public static ImageSource DeleteWhite_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "DeleteWhite_16x16.png");
          }
        }

        /// <summary>
        /// Diagram is offered only with the 24x24 suffix.
        /// </summary>
        public static ImageSource Diagram_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Diagram_24x24.png");
          }
        }

        /// <summary>
        /// DiscardExit_32X32 and SaveExit_32X32 are two separate 32x32 files whose names differ
        /// only in their first word.
        /// </summary>
        public static ImageSource DiscardExit_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "DiscardExit_32x32.png");
          }
        }

        /// <summary>
        /// DrawingGrid_16x16.png is a different literal from Grid_32x32.png and the Grid* 24x24
        /// files.
        /// </summary>
        public static ImageSource DrawingGrid_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "DrawingGrid_16x16.png");
          }
        }

        /// <summary>
        /// DynamicInput is offered only with the 16x16 suffix.
        /// </summary>
        public static ImageSource DynamicInput_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "DynamicInput_16x16.png");
          }
        }

        /// <summary>
        /// Examples_16X16 has the 16x16 suffix only, unlike Templates and TutorialVideos, which
        /// also come in 114x80.
        /// </summary>
        public static ImageSource Examples_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "Examples_16x16.png");
          }
        }

        /// <summary>
        /// Expand_16X16 and ExpandExplorer_24X24 match the Collapse pair above suffix for suffix.
        /// Adding a suffix to one side does not add it to the other.
        /// </summary>
        public static ImageSource Expand_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "Expand_16x16.png");
          }
        }

        public static ImageSource ExpandExplorer_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "ExpandExplorer_24x24.png");
          }
        }

        /// <summary>
        /// Start of eight File* literals, all 16x16: FileBack, FileExit, FileExport, FileImport,
        /// FileNew, FileOpen, FileSave and FileSaveAs. Each is looked up by its full name with the
        /// File prefix.
        /// </summary>
        public static ImageSource FileBack_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "FileBack_16x16.png");
          }
        }

        public static ImageSource FileExit_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "FileExit_16x16.png");
          }
        }

        public static ImageSource FileExport_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "FileExport_16x16.png");
          }
        }

        public static ImageSource FileImport_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "FileImport_16x16.png");
          }
        }

        /// <summary>
        /// FileNew_16x16.png and NewFile_16x16.png further down are two different literals with the
        /// words reversed. Changing one does not affect the other.
        /// </summary>
        public static ImageSource FileNew_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "FileNew_16x16.png");
          }
        }

        /// <summary>
        /// FileOpen_16x16.png is distinct from Open_16x16.png further down; both properties exist
        /// and each needs its own file.
        /// </summary>
        public static ImageSource FileOpen_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "FileOpen_16x16.png");
          }
        }

        /// <summary>
        /// FileSave_16x16.png is distinct from Save_16x16.png further down, and from
        /// FileSaveAs_16x16.png next.
        /// </summary>
        public static ImageSource FileSave_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "FileSave_16x16.png");
          }
        }

        /// <summary>
        /// FileSaveAs differs from FileSave only by the trailing As in the base name, so a typo
        /// between the two silently asks for the other file.
        /// </summary>
        public static ImageSource FileSaveAs_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "FileSaveAs_16x16.png");
          }
        }

        /// <summary>
        /// Generate_16x16.png is a separate literal from GridGenerate_24x24.png.
        /// </summary>
        public static ImageSource Generate_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "Generate_16x16.png");
          }
        }

        /// <summary>
        /// Grid_32X32 leads four Grid files: Grid_32x32, GridAdd_24x24, GridAddHorizontal_24x24 and
        /// GridGenerate_24x24. Only the first has the 32x32 suffix.
        /// </summary>
        public static ImageSource Grid_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "Grid_32x32.png");
          }
        }

        public static ImageSource GridAdd_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "GridAdd_24x24.png");
          }
        }

        /// <summary>
        /// GridAddHorizontal differs from GridAdd only in its base name, so the two must be kept
        /// apart in every block.
        /// </summary>
        public static ImageSource GridAddHorizontal_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "GridAddHorizontal_24x24.png");
          }
        }

        public static ImageSource GridGenerate_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "GridGenerate_24x24.png");
          }
        }

        /// <summary>
        /// LeftPanel is offered only with the 16x16 suffix.
        /// </summary>
        public static ImageSource LeftPanel_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "LeftPanel_16x16.png");
          }
        }

        /// <summary>
        /// LinearAreaLoad_24X24 is singular, and LinearAreaLoads_200X100 next is plural with a
        /// wider suffix. The trailing s belongs to the literal, so dropping it asks for another
        /// file.
        /// </summary>
        public static ImageSource LinearAreaLoad_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "LinearAreaLoad_24x24.png");
          }
        }

        /// <summary>
        /// 200x100 is one of several wide suffixes here, along with 160x100, 114x80, 177x70,
        /// 180x71, 180x280 and 550x350. The helper receives the literal as written, so the width
        /// and height order matters.
        /// </summary>
        public static ImageSource LinearAreaLoads_200X100
        {
          get
          {
            return GetSource(OwnerType, RootType, "LinearAreaLoads_200x100.png");
          }
        }

        /// <summary>
        /// LinearRestraint_24X24 and NodalRestraint_24X24 further down are separate 24x24 files;
        /// neither shares a literal with Restraints_200X100 or Restraints_32X32.
        /// </summary>
        public static ImageSource LinearRestraint_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "LinearRestraint_24x24.png");
          }
        }

        /// <summary>
        /// LineLoads has only the 200x100 suffix and no singular 24x24 partner, unlike PointLoad
        /// and the AreaLoad names.
        /// </summary>
        public static ImageSource LineLoads_200X100
        {
          get
          {
            return GetSource(OwnerType, RootType, "LineLoads_200x100.png");
          }
        }

        /// <summary>
        /// Loads has only the 32x32 suffix and is a separate literal from the *Load and *Loads
        /// files.
        /// </summary>
        public static ImageSource Loads_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "Loads_32x32.png");
          }
        }

        /// <summary>
        /// Measure is offered only with the 24x24 suffix.
        /// </summary>
        public static ImageSource Measure_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Measure_24x24.png");
          }
        }

        public static ImageSource Menu_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "Menu_16x16.png");
          }
        }

        /// <summary>
        /// Merge and Split further down are both 24x24 and independent of each other.
        /// </summary>
        public static ImageSource Merge_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Merge_24x24.png");
          }
        }

        /// <summary>
        /// Mirror, Move and Rotate are each single 24x24 literals.
        /// </summary>
        public static ImageSource Mirror_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Mirror_24x24.png");
          }
        }

        /// <summary>
        /// ModelDisplay is offered only with the 32x32 suffix.
        /// </summary>
        public static ImageSource ModelDisplay_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "ModelDisplay_32x32.png");
          }
        }

        public static ImageSource Move_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Move_24x24.png");
          }
        }

        /// <summary>
        /// NewFile_16X16 asks for NewFile_16x16.png, not FileNew_16x16.png; see FileNew_16X16
        /// above.
        /// </summary>
        public static ImageSource NewFile_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "NewFile_16x16.png");
          }
        }

        /// <summary>
        /// NewPattern, NewRow and NewWindow share the New prefix but differ in suffix: 32x32, 16x16
        /// and 24x24.
        /// </summary>
        public static ImageSource NewPattern_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "NewPattern_32x32.png");
          }
        }

        public static ImageSource NewRow_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "NewRow_16x16.png");
          }
        }

        public static ImageSource NewWindow_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "NewWindow_24x24.png");
          }
        }

        /// <summary>
        /// NodalRestraint_24x24.png is its own literal; it does not share a name with the Node*
        /// files that follow.
        /// </summary>
        public static ImageSource NodalRestraint_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "NodalRestraint_24x24.png");
          }
        }

        /// <summary>
        /// NodeCircular, NodeLinear and NodeSingle are 24x24, while Nodes sits between them with
        /// the 32x32 suffix. Each is a separate lookup.
        /// </summary>
        public static ImageSource NodeCircular_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "NodeCircular_24x24.png");
          }
        }

        public static ImageSource NodeLinear_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "NodeLinear_24x24.png");
          }
        }

        /// <summary>
        /// Nodes_32X32 differs from the Node* 24x24 files by the s and by its suffix, and both
        /// parts are in the literal.
        /// </summary>
        public static ImageSource Nodes_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "Nodes_32x32.png");
          }
        }

        public static ImageSource NodeSingle_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "NodeSingle_24x24.png");
          }
        }

        /// <summary>
        /// ObjectSnap_16x16.png and Snap_16x16.png further down are separate literals, so they can
        /// be swapped independently.
        /// </summary>
        public static ImageSource ObjectSnap_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "ObjectSnap_16x16.png");
          }
        }

        /// <summary>
        /// OffsetSlab is offered only with the 24x24 suffix.
        /// </summary>
        public static ImageSource OffsetSlab_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "OffsetSlab_24x24.png");
          }
        }

        /// <summary>
        /// Open_16X16 asks for Open_16x16.png, a separate file from FileOpen_16x16.png above.
        /// </summary>
        public static ImageSource Open_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "Open_16x16.png");
          }
        }

        /// <summary>
        /// Ortho is offered only with the 16x16 suffix.
        /// </summary>
        public static ImageSource Ortho_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "Ortho_16x16.png");
          }
        }

        /// <summary>
        /// PlateDesignCriteriaOne and PlateDesignCriteriaTwo spell their ordinals as words in the
        /// literal and share the 160x100 suffix.
        /// </summary>
        public static ImageSource PlateDesignCriteriaOne_160X100
        {
          get
          {
            return GetSource(OwnerType, RootType, "PlateDesignCriteriaOne_160x100.png");
          }
        }

        public static ImageSource PlateDesignCriteriaTwo_160X100
        {
          get
          {
            return GetSource(OwnerType, RootType, "PlateDesignCriteriaTwo_160x100.png");
          }
        }

        /// <summary>
        /// PointLoad_24X24 and PointLoads_200X100 follow the same singular and plural split as the
        /// LinearAreaLoad and UniformAreaLoad pairs.
        /// </summary>
        public static ImageSource PointLoad_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "PointLoad_24x24.png");
          }
        }

        public static ImageSource PointLoads_200X100
        {
          get
          {
            return GetSource(OwnerType, RootType, "PointLoads_200x100.png");
          }
        }

        /// <summary>
        /// Polygon and Rectangle further down are each single 24x24 literals.
        /// </summary>
        public static ImageSource Polygon_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Polygon_24x24.png");
          }
        }

        /// <summary>
        /// PrintExport is offered only with the 24x24 suffix.
        /// </summary>
        public static ImageSource PrintExport_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "PrintExport_24x24.png");
          }
        }

        /// <summary>
        /// Project is offered only with the 32x32 suffix.
        /// </summary>
        public static ImageSource Project_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "Project_32x32.png");
          }
        }

        public static ImageSource Rectangle_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Rectangle_24x24.png");
          }
        }

        /// <summary>
        /// Redo comes as 16x16 here and 24x24 next, matching the two Undo properties further down
        /// suffix for suffix.
        /// </summary>
        public static ImageSource Redo_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "Redo_16x16.png");
          }
        }

        public static ImageSource Redo_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Redo_24x24.png");
          }
        }

        /// <summary>
        /// Reporter_32x32.png is distinct from AddToReport_24x24.png.
        /// </summary>
        public static ImageSource Reporter_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "Reporter_32x32.png");
          }
        }

        /// <summary>
        /// Restraints comes in 200x100 here and 32x32 next. The same base name with different
        /// suffixes gives two separate lookups.
        /// </summary>
        public static ImageSource Restraints_200X100
        {
          get
          {
            return GetSource(OwnerType, RootType, "Restraints_200x100.png");
          }
        }

        public static ImageSource Restraints_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "Restraints_32x32.png");
          }
        }

        /// <summary>
        /// Results is offered only with the 32x32 suffix.
        /// </summary>
        public static ImageSource Results_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "Results_32x32.png");
          }
        }

        public static ImageSource Rotate_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Rotate_24x24.png");
          }
        }

        /// <summary>
        /// Save_16X16 asks for Save_16x16.png, not FileSave_16x16.png or SaveExit_32x32.png.
        /// </summary>
        public static ImageSource Save_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "Save_16x16.png");
          }
        }

        /// <summary>
        /// Paired in name with DiscardExit_32X32; both are 32x32 and independent.
        /// </summary>
        public static ImageSource SaveExit_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "SaveExit_32x32.png");
          }
        }

        /// <summary>
        /// SeeMore is offered only with the 16x16 suffix.
        /// </summary>
        public static ImageSource SeeMore_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "SeeMore_16x16.png");
          }
        }

        /// <summary>
        /// Select_24X24 and SelectionTool_32X32 share a prefix but differ in base name and suffix,
        /// so neither literal can be derived from the other.
        /// </summary>
        public static ImageSource Select_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Select_24x24.png");
          }
        }

        public static ImageSource SelectionTool_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "SelectionTool_32x32.png");
          }
        }

        /// <summary>
        /// SendBackward and SendToBack mirror BringForward and BringToFront above; all four are
        /// 24x24.
        /// </summary>
        public static ImageSource SendBackward_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "SendBackward_24x24.png");
          }
        }

        public static ImageSource SendToBack_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "SendToBack_24x24.png");
          }
        }

        /// <summary>
        /// Settings is the one base name offered with three suffixes: 16x16 here, then 24x24 and
        /// 32x32. Each suffix needs its own property in each block.
        /// </summary>
        public static ImageSource Settings_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "Settings_16x16.png");
          }
        }

        /// <summary>
        /// The middle Settings suffix. Its literal differs from its neighbours only in the digits.
        /// </summary>
        public static ImageSource Settings_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Settings_24x24.png");
          }
        }

        /// <summary>
        /// The largest Settings suffix, 32x32.
        /// </summary>
        public static ImageSource Settings_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "Settings_32x32.png");
          }
        }

        /// <summary>
        /// Snap_16X16 is separate from ObjectSnap_16X16 above.
        /// </summary>
        public static ImageSource Snap_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "Snap_16x16.png");
          }
        }

        /// <summary>
        /// Solve is offered only with the 32x32 suffix.
        /// </summary>
        public static ImageSource Solve_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "Solve_32x32.png");
          }
        }

        /// <summary>
        /// Sort is offered only with the 16x16 suffix.
        /// </summary>
        public static ImageSource Sort_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "Sort_16x16.png");
          }
        }

        /// <summary>
        /// Split_24X24 sits just before the three properties whose literals begin with sp.
        /// </summary>
        public static ImageSource Split_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Split_24x24.png");
          }
        }

        /// <summary>
        /// This property and the next two are the only ones whose literal begins with text the
        /// property name lacks: Wall_RGB_177X70 asks for spWall_RGB_177x70.png. Searching for a
        /// file named Wall_RGB_177x70.png will not find what this property loads.
        /// </summary>
        public static ImageSource Wall_RGB_177X70
        {
          get
          {
            return GetSource(OwnerType, RootType, "spWall_RGB_177x70.png");
          }
        }

        /// <summary>
        /// Same prefixed-literal case, with the 180x71 suffix. Together with Wall_RGB_177X70 these
        /// are two literals whose suffixes differ only slightly.
        /// </summary>
        public static ImageSource Wall_RGB_180X71
        {
          get
          {
            return GetSource(OwnerType, RootType, "spWall_RGB_180x71.png");
          }
        }

        /// <summary>
        /// The third sp-prefixed literal. The property name WallActivatorSplash_550X350 drops the
        /// sp, and 550x350 is the largest suffix here.
        /// </summary>
        public static ImageSource WallActivatorSplash_550X350
        {
          get
          {
            return GetSource(OwnerType, RootType, "spWallActivatorSplash_550x350.png");
          }
        }

        /// <summary>
        /// Stiffener comes in 24x24 here and 32x32 next, then a run of 160x100 Stiffener* files and
        /// StiffenerNull_24x24.
        /// </summary>
        public static ImageSource Stiffener_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Stiffener_24x24.png");
          }
        }

        public static ImageSource Stiffener_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "Stiffener_32x32.png");
          }
        }

        /// <summary>
        /// StiffenerCircle_160x100.png is separate from StiffenerDesignCriteriaCircular_160x100.png
        /// below, despite the similar wording.
        /// </summary>
        public static ImageSource StiffenerCircle_160X100
        {
          get
          {
            return GetSource(OwnerType, RootType, "StiffenerCircle_160x100.png");
          }
        }

        /// <summary>
        /// Four StiffenerDesignCriteria* literals follow (Circular, Normal, Parallel and
        /// Rectangular), all 160x100. The trailing word is the only difference between them.
        /// </summary>
        public static ImageSource StiffenerDesignCriteriaCircular_160X100
        {
          get
          {
            return GetSource(OwnerType, RootType, "StiffenerDesignCriteriaCircular_160x100.png");
          }
        }

        public static ImageSource StiffenerDesignCriteriaNormal_160X100
        {
          get
          {
            return GetSource(OwnerType, RootType, "StiffenerDesignCriteriaNormal_160x100.png");
          }
        }

        public static ImageSource StiffenerDesignCriteriaParallel_160X100
        {
          get
          {
            return GetSource(OwnerType, RootType, "StiffenerDesignCriteriaParallel_160x100.png");
          }
        }

        public static ImageSource StiffenerDesignCriteriaRectangular_160X100
        {
          get
          {
            return GetSource(OwnerType, RootType, "StiffenerDesignCriteriaRectangular_160x100.png");
          }
        }

        /// <summary>
        /// StiffenerFlangeBack, StiffenerFlangeFront and StiffenerFlangeMiddle are three 160x100
        /// literals that differ only in the last word.
        /// </summary>
        public static ImageSource StiffenerFlangeBack_160X100
        {
          get
          {
            return GetSource(OwnerType, RootType, "StiffenerFlangeBack_160x100.png");
          }
        }

        public static ImageSource StiffenerFlangeFront_160X100
        {
          get
          {
            return GetSource(OwnerType, RootType, "StiffenerFlangeFront_160x100.png");
          }
        }

        public static ImageSource StiffenerFlangeMiddle_160X100
        {
          get
          {
            return GetSource(OwnerType, RootType, "StiffenerFlangeMiddle_160x100.png");
          }
        }

        /// <summary>
        /// StiffenerNull has only the 24x24 suffix and its own literal, separate from
        /// Stiffener_24x24.png.
        /// </summary>
        public static ImageSource StiffenerNull_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "StiffenerNull_24x24.png");
          }
        }

        /// <summary>
        /// Templates comes as 114x80 here and 16x16 next. TutorialVideos_114X80 shares the 114x80
        /// suffix.
        /// </summary>
        public static ImageSource Templates_114X80
        {
          get
          {
            return GetSource(OwnerType, RootType, "Templates_114x80.png");
          }
        }

        public static ImageSource Templates_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "Templates_16x16.png");
          }
        }

        public static ImageSource TutorialVideos_114X80
        {
          get
          {
            return GetSource(OwnerType, RootType, "TutorialVideos_114x80.png");
          }
        }

        /// <summary>
        /// Undo_16X16 and Undo_24X24 match the Redo pair above.
        /// </summary>
        public static ImageSource Undo_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "Undo_16x16.png");
          }
        }

        public static ImageSource Undo_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Undo_24x24.png");
          }
        }

        /// <summary>
        /// UniformAreaLoad_24X24 and UniformAreaLoads_200X100 repeat the singular and plural split
        /// used by LinearAreaLoad and PointLoad.
        /// </summary>
        public static ImageSource UniformAreaLoad_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "UniformAreaLoad_24x24.png");
          }
        }

        public static ImageSource UniformAreaLoads_200X100
        {
          get
          {
            return GetSource(OwnerType, RootType, "UniformAreaLoads_200x100.png");
          }
        }

        /// <summary>
        /// UniformLinearLoad has only the 24x24 suffix and is separate from
        /// LinearAreaLoad_24x24.png.
        /// </summary>
        public static ImageSource UniformLinearLoad_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "UniformLinearLoad_24x24.png");
          }
        }

        /// <summary>
        /// Viewports is offered only with the 32x32 suffix.
        /// </summary>
        public static ImageSource Viewports_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "Viewports_32x32.png");
          }
        }

        /// <summary>
        /// Wall_32X32 asks for Wall_32x32.png without the sp prefix, unlike the Wall_RGB
        /// properties, which sit between Split and Stiffener rather than here.
        /// </summary>
        public static ImageSource Wall_32X32
        {
          get
          {
            return GetSource(OwnerType, RootType, "Wall_32x32.png");
          }
        }

        /// <summary>
        /// Warning is offered only with the 16x16 suffix.
        /// </summary>
        public static ImageSource Warning_16X16
        {
          get
          {
            return GetSource(OwnerType, RootType, "Warning_16x16.png");
          }
        }

        /// <summary>
        /// Window2Horizontal, Window2Vertical and Window4Equal are three 24x24 literals. The digit
        /// is part of the base name, as with the Circle variants.
        /// </summary>
        public static ImageSource Window2Horizontal_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Window2Horizontal_24x24.png");
          }
        }

        public static ImageSource Window2Vertical_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Window2Vertical_24x24.png");
          }
        }

        /// <summary>
        /// Last property of the ImageSource block; the Image block below restarts the same 127
        /// literals from ActivatorLogo.
        /// </summary>
        public static ImageSource Window4Equal_24X24
        {
          get
          {
            return GetSource(OwnerType, RootType, "Window4Equal_24x24.png");
          }
        }

        /// <summary>
        /// Start of the Image block. GetImage receives the same OwnerType, RootType and literal as
        /// the matching ImageSource property, and returns a System.Windows.Controls.Image, which is
        /// an element rather than a bitmap. A WPF element can have only one parent at a time, so
        /// one returned Image must not be attached in two places. Whether a second read gives a
        /// fresh element is up to GetImage.
        /// </summary>
        public static Image ActivatorLogo_180X280_Image
        {
          get
          {
            // Same literal as ActivatorLogo_180X280 at the top of the file. Every Image property
            // name is the ImageSource name plus _Image.
            return GetImage(OwnerType, RootType, "ActivatorLogo_180x280.png");
          }
        }

        /// <summary>
        /// Twin of AddToReport_24X24; only the helper called differs, GetImage instead of
        /// GetSource.
        /// </summary>
        public static Image AddToReport_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "AddToReport_24x24.png");
          }
        }

        public static Image AlignHorizontal_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "AlignHorizontal_24x24.png");
          }
        }

        public static Image AlignVertical_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "AlignVertical_24x24.png");
          }
        }

        public static Image Arrow_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Arrow_16x16.png");
          }
        }

        /// <summary>
        /// Keeps the 11x12 order of ArrowDown_11X12, so both forms ask for the same file.
        /// </summary>
        public static Image ArrowDown_11X12_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "ArrowDown_11x12.png");
          }
        }

        public static Image BringForward_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "BringForward_24x24.png");
          }
        }

        public static Image BringToFront_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "BringToFront_24x24.png");
          }
        }

        /// <summary>
        /// First of the three Circle literals in this block; all three must stay aligned with their
        /// ImageSource and Uri twins.
        /// </summary>
        public static Image Circle_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Circle_24x24.png");
          }
        }

        public static Image Circle2Points_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Circle2Points_24x24.png");
          }
        }

        public static Image Circle3Points_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Circle3Points_24x24.png");
          }
        }

        public static Image Collapse_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Collapse_16x16.png");
          }
        }

        public static Image CollapseExplorer_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "CollapseExplorer_24x24.png");
          }
        }

        public static Image Contour_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Contour_24x24.png");
          }
        }

        /// <summary>
        /// Contour_32X32_Image and Contour_24X24_Image return separate elements for separate files;
        /// the suffix is chosen by the property, not by sizing in this class.
        /// </summary>
        public static Image Contour_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Contour_32x32.png");
          }
        }

        public static Image Copy_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Copy_24x24.png");
          }
        }

        public static Image DataGridAutoFit_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "DataGridAutoFit_16x16.png");
          }
        }

        public static Image DataGridExport_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "DataGridExport_16x16.png");
          }
        }

        public static Image DataGridImport_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "DataGridImport_16x16.png");
          }
        }

        public static Image DataGridMaximize_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "DataGridMaximize_16x16.png");
          }
        }

        public static Image Define_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Define_32x32.png");
          }
        }

        /// <summary>
        /// First of the four Delete literals in this block. The Gray and White variants below are
        /// separate files here too.
        /// </summary>
        public static Image Delete_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Delete_16x16.png");
          }
        }

        public static Image Delete_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Delete_24x24.png");
          }
        }

        public static Image DeleteGray_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "DeleteGray_16x16.png");
          }
        }

        public static Image DeleteWhite_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "DeleteWhite_16x16.png");
          }
        }

        public static Image Diagram_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Diagram_24x24.png");
          }
        }

        public static Image DiscardExit_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "DiscardExit_32x32.png");
          }
        }

        public static Image DrawingGrid_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "DrawingGrid_16x16.png");
          }
        }

        public static Image DynamicInput_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "DynamicInput_16x16.png");
          }
        }

        public static Image Examples_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Examples_16x16.png");
          }
        }

        public static Image Expand_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Expand_16x16.png");
          }
        }

        public static Image ExpandExplorer_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "ExpandExplorer_24x24.png");
          }
        }

        /// <summary>
        /// Start of the eight File* Image properties. Their literals match the File* ImageSource
        /// block exactly, including FileSaveAs.
        /// </summary>
        public static Image FileBack_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "FileBack_16x16.png");
          }
        }

        public static Image FileExit_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "FileExit_16x16.png");
          }
        }

        public static Image FileExport_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "FileExport_16x16.png");
          }
        }

        public static Image FileImport_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "FileImport_16x16.png");
          }
        }

        public static Image FileNew_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "FileNew_16x16.png");
          }
        }

        public static Image FileOpen_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "FileOpen_16x16.png");
          }
        }

        public static Image FileSave_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "FileSave_16x16.png");
          }
        }

        public static Image FileSaveAs_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "FileSaveAs_16x16.png");
          }
        }

        public static Image Generate_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Generate_16x16.png");
          }
        }

        public static Image Grid_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Grid_32x32.png");
          }
        }

        public static Image GridAdd_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "GridAdd_24x24.png");
          }
        }

        public static Image GridAddHorizontal_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "GridAddHorizontal_24x24.png");
          }
        }

        public static Image GridGenerate_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "GridGenerate_24x24.png");
          }
        }

        public static Image LeftPanel_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "LeftPanel_16x16.png");
          }
        }

        public static Image LinearAreaLoad_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "LinearAreaLoad_24x24.png");
          }
        }

        /// <summary>
        /// Wide-suffix literal shared with LinearAreaLoads_200X100 and LinearAreaLoads_200X100_Uri.
        /// </summary>
        public static Image LinearAreaLoads_200X100_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "LinearAreaLoads_200x100.png");
          }
        }

        public static Image LinearRestraint_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "LinearRestraint_24x24.png");
          }
        }

        public static Image LineLoads_200X100_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "LineLoads_200x100.png");
          }
        }

        public static Image Loads_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Loads_32x32.png");
          }
        }

        public static Image Measure_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Measure_24x24.png");
          }
        }

        public static Image Menu_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Menu_16x16.png");
          }
        }

        public static Image Merge_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Merge_24x24.png");
          }
        }

        public static Image Mirror_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Mirror_24x24.png");
          }
        }

        public static Image ModelDisplay_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "ModelDisplay_32x32.png");
          }
        }

        public static Image Move_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Move_24x24.png");
          }
        }

        public static Image NewFile_16X16_Image
        {
          get
          {
            // Keeps the NewFile word order, separate from FileNew_16X16_Image.
            return GetImage(OwnerType, RootType, "NewFile_16x16.png");
          }
        }

        public static Image NewPattern_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "NewPattern_32x32.png");
          }
        }

        public static Image NewRow_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "NewRow_16x16.png");
          }
        }

        public static Image NewWindow_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "NewWindow_24x24.png");
          }
        }

        public static Image NodalRestraint_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "NodalRestraint_24x24.png");
          }
        }

        public static Image NodeCircular_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "NodeCircular_24x24.png");
          }
        }

        public static Image NodeLinear_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "NodeLinear_24x24.png");
          }
        }

        /// <summary>
        /// Nodes_32X32_Image keeps the s and the 32x32 suffix, so it never resolves to a Node*
        /// 24x24 file.
        /// </summary>
        public static Image Nodes_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Nodes_32x32.png");
          }
        }

        public static Image NodeSingle_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "NodeSingle_24x24.png");
          }
        }

        public static Image ObjectSnap_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "ObjectSnap_16x16.png");
          }
        }

        public static Image OffsetSlab_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "OffsetSlab_24x24.png");
          }
        }

        public static Image Open_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Open_16x16.png");
          }
        }

        public static Image Ortho_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Ortho_16x16.png");
          }
        }

        /// <summary>
        /// First of two PlateDesignCriteria 160x100 Image properties; One and Two are written as
        /// words in both literals.
        /// </summary>
        public static Image PlateDesignCriteriaOne_160X100_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "PlateDesignCriteriaOne_160x100.png");
          }
        }

        public static Image PlateDesignCriteriaTwo_160X100_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "PlateDesignCriteriaTwo_160x100.png");
          }
        }

        public static Image PointLoad_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "PointLoad_24x24.png");
          }
        }

        public static Image PointLoads_200X100_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "PointLoads_200x100.png");
          }
        }

        public static Image Polygon_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Polygon_24x24.png");
          }
        }

        public static Image PrintExport_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "PrintExport_24x24.png");
          }
        }

        public static Image Project_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Project_32x32.png");
          }
        }

        public static Image Rectangle_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Rectangle_24x24.png");
          }
        }

        public static Image Redo_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Redo_16x16.png");
          }
        }

        public static Image Redo_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Redo_24x24.png");
          }
        }

        public static Image Reporter_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Reporter_32x32.png");
          }
        }

        public static Image Restraints_200X100_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Restraints_200x100.png");
          }
        }

        public static Image Restraints_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Restraints_32x32.png");
          }
        }

        public static Image Results_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Results_32x32.png");
          }
        }

        public static Image Rotate_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Rotate_24x24.png");
          }
        }

        public static Image Save_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Save_16x16.png");
          }
        }

        public static Image SaveExit_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "SaveExit_32x32.png");
          }
        }

        public static Image SeeMore_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "SeeMore_16x16.png");
          }
        }

        public static Image Select_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Select_24x24.png");
          }
        }

        public static Image SelectionTool_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "SelectionTool_32x32.png");
          }
        }

        public static Image SendBackward_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "SendBackward_24x24.png");
          }
        }

        public static Image SendToBack_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "SendToBack_24x24.png");
          }
        }

        /// <summary>
        /// Settings again spans three suffixes. Each Image property asks for its own file and
        /// returns its own element.
        /// </summary>
        public static Image Settings_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Settings_16x16.png");
          }
        }

        public static Image Settings_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Settings_24x24.png");
          }
        }

        public static Image Settings_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Settings_32x32.png");
          }
        }

        public static Image Snap_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Snap_16x16.png");
          }
        }

        public static Image Solve_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Solve_32x32.png");
          }
        }

        public static Image Sort_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Sort_16x16.png");
          }
        }

        public static Image Split_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Split_24x24.png");
          }
        }

        /// <summary>
        /// The sp-prefixed literal carries over here: Wall_RGB_177X70_Image asks for
        /// spWall_RGB_177x70.png, exactly like its ImageSource twin.
        /// </summary>
        public static Image Wall_RGB_177X70_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "spWall_RGB_177x70.png");
          }
        }

        /// <summary>
        /// Second sp-prefixed literal in this block, matching Wall_RGB_180X71.
        /// </summary>
        public static Image Wall_RGB_180X71_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "spWall_RGB_180x71.png");
          }
        }

        /// <summary>
        /// Third sp-prefixed literal in this block; the property name again omits the sp.
        /// </summary>
        public static Image WallActivatorSplash_550X350_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "spWallActivatorSplash_550x350.png");
          }
        }

        public static Image Stiffener_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Stiffener_24x24.png");
          }
        }

        public static Image Stiffener_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Stiffener_32x32.png");
          }
        }

        public static Image StiffenerCircle_160X100_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "StiffenerCircle_160x100.png");
          }
        }

        /// <summary>
        /// The four StiffenerDesignCriteria* Image properties repeat the Circular, Normal, Parallel
        /// and Rectangular literals; a rename must hit all three blocks.
        /// </summary>
        public static Image StiffenerDesignCriteriaCircular_160X100_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "StiffenerDesignCriteriaCircular_160x100.png");
          }
        }

        public static Image StiffenerDesignCriteriaNormal_160X100_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "StiffenerDesignCriteriaNormal_160x100.png");
          }
        }

        public static Image StiffenerDesignCriteriaParallel_160X100_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "StiffenerDesignCriteriaParallel_160x100.png");
          }
        }

        public static Image StiffenerDesignCriteriaRectangular_160X100_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "StiffenerDesignCriteriaRectangular_160x100.png");
          }
        }

        /// <summary>
        /// The three StiffenerFlange* Image properties keep the Back, Front and Middle literals
        /// used above.
        /// </summary>
        public static Image StiffenerFlangeBack_160X100_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "StiffenerFlangeBack_160x100.png");
          }
        }

        public static Image StiffenerFlangeFront_160X100_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "StiffenerFlangeFront_160x100.png");
          }
        }

        public static Image StiffenerFlangeMiddle_160X100_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "StiffenerFlangeMiddle_160x100.png");
          }
        }

        public static Image StiffenerNull_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "StiffenerNull_24x24.png");
          }
        }

        /// <summary>
        /// Templates_114X80_Image and Templates_16X16_Image return elements for two different files
        /// that share one base name.
        /// </summary>
        public static Image Templates_114X80_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Templates_114x80.png");
          }
        }

        public static Image Templates_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Templates_16x16.png");
          }
        }

        public static Image TutorialVideos_114X80_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "TutorialVideos_114x80.png");
          }
        }

        public static Image Undo_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Undo_16x16.png");
          }
        }

        public static Image Undo_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Undo_24x24.png");
          }
        }

        public static Image UniformAreaLoad_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "UniformAreaLoad_24x24.png");
          }
        }

        public static Image UniformAreaLoads_200X100_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "UniformAreaLoads_200x100.png");
          }
        }

        public static Image UniformLinearLoad_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "UniformLinearLoad_24x24.png");
          }
        }

        public static Image Viewports_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Viewports_32x32.png");
          }
        }

        /// <summary>
        /// Wall_32X32_Image uses the literal without sp, unlike the Wall_RGB Image properties.
        /// </summary>
        public static Image Wall_32X32_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Wall_32x32.png");
          }
        }

        public static Image Warning_16X16_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Warning_16x16.png");
          }
        }

        public static Image Window2Horizontal_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Window2Horizontal_24x24.png");
          }
        }

        public static Image Window2Vertical_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Window2Vertical_24x24.png");
          }
        }

        /// <summary>
        /// Last Image property; the Uri block below restarts the same 127 literals.
        /// </summary>
        public static Image Window4Equal_24X24_Image
        {
          get
          {
            return GetImage(OwnerType, RootType, "Window4Equal_24x24.png");
          }
        }

        /// <summary>
        /// Start of the Uri block. GetResourceUrl receives the same three arguments as GetSource
        /// and GetImage, so each Uri names the file behind the matching ImageSource and Image
        /// properties. Use it where a location is needed instead of a loaded picture; how the Uri
        /// is formed from OwnerType, RootType and the literal is decided by GetResourceUrl. Every
        /// name here is the ImageSource name plus _Uri.
        /// </summary>
        public static Uri ActivatorLogo_180X280_Uri
        {
          get
          {
            // Third use of ActivatorLogo_180x280.png; this one and the two above must keep
            // identical spelling.
            return GetResourceUrl(OwnerType, RootType, "ActivatorLogo_180x280.png");
          }
        }

        public static Uri AddToReport_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "AddToReport_24x24.png");
          }
        }

        public static Uri AlignHorizontal_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "AlignHorizontal_24x24.png");
          }
        }

        public static Uri AlignVertical_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "AlignVertical_24x24.png");
          }
        }

        public static Uri Arrow_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Arrow_16x16.png");
          }
        }

        /// <summary>
        /// Keeps the 11x12 order of ArrowDown, matching the other two forms.
        /// </summary>
        public static Uri ArrowDown_11X12_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "ArrowDown_11x12.png");
          }
        }

        public static Uri BringForward_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "BringForward_24x24.png");
          }
        }

        public static Uri BringToFront_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "BringToFront_24x24.png");
          }
        }

        public static Uri Circle_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Circle_24x24.png");
          }
        }

        public static Uri Circle2Points_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Circle2Points_24x24.png");
          }
        }

        public static Uri Circle3Points_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Circle3Points_24x24.png");
          }
        }

        public static Uri Collapse_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Collapse_16x16.png");
          }
        }

        public static Uri CollapseExplorer_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "CollapseExplorer_24x24.png");
          }
        }

        public static Uri Contour_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Contour_24x24.png");
          }
        }

        public static Uri Contour_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Contour_32x32.png");
          }
        }

        public static Uri Copy_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Copy_24x24.png");
          }
        }

        public static Uri DataGridAutoFit_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "DataGridAutoFit_16x16.png");
          }
        }

        public static Uri DataGridExport_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "DataGridExport_16x16.png");
          }
        }

        public static Uri DataGridImport_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "DataGridImport_16x16.png");
          }
        }

        public static Uri DataGridMaximize_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "DataGridMaximize_16x16.png");
          }
        }

        public static Uri Define_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Define_32x32.png");
          }
        }

        /// <summary>
        /// First of the four Delete literals in the Uri block, aligned with the Delete entries in
        /// the other two blocks.
        /// </summary>
        public static Uri Delete_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Delete_16x16.png");
          }
        }

        public static Uri Delete_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Delete_24x24.png");
          }
        }

        public static Uri DeleteGray_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "DeleteGray_16x16.png");
          }
        }

        public static Uri DeleteWhite_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "DeleteWhite_16x16.png");
          }
        }

        public static Uri Diagram_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Diagram_24x24.png");
          }
        }

        public static Uri DiscardExit_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "DiscardExit_32x32.png");
          }
        }

        public static Uri DrawingGrid_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "DrawingGrid_16x16.png");
          }
        }

        public static Uri DynamicInput_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "DynamicInput_16x16.png");
          }
        }

        public static Uri Examples_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Examples_16x16.png");
          }
        }

        public static Uri Expand_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Expand_16x16.png");
          }
        }

        public static Uri ExpandExplorer_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "ExpandExplorer_24x24.png");
          }
        }

        /// <summary>
        /// Start of the eight File* Uri properties, whose literals match the other two blocks one
        /// for one.
        /// </summary>
        public static Uri FileBack_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "FileBack_16x16.png");
          }
        }

        public static Uri FileExit_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "FileExit_16x16.png");
          }
        }

        public static Uri FileExport_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "FileExport_16x16.png");
          }
        }

        public static Uri FileImport_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "FileImport_16x16.png");
          }
        }

        public static Uri FileNew_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "FileNew_16x16.png");
          }
        }

        public static Uri FileOpen_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "FileOpen_16x16.png");
          }
        }

        public static Uri FileSave_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "FileSave_16x16.png");
          }
        }

        public static Uri FileSaveAs_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "FileSaveAs_16x16.png");
          }
        }

        public static Uri Generate_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Generate_16x16.png");
          }
        }

        public static Uri Grid_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Grid_32x32.png");
          }
        }

        public static Uri GridAdd_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "GridAdd_24x24.png");
          }
        }

        public static Uri GridAddHorizontal_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "GridAddHorizontal_24x24.png");
          }
        }

        public static Uri GridGenerate_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "GridGenerate_24x24.png");
          }
        }

        public static Uri LeftPanel_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "LeftPanel_16x16.png");
          }
        }

        public static Uri LinearAreaLoad_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "LinearAreaLoad_24x24.png");
          }
        }

        /// <summary>
        /// Wide-suffix Uri for LinearAreaLoads_200x100.png, alongside its ImageSource and Image
        /// twins.
        /// </summary>
        public static Uri LinearAreaLoads_200X100_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "LinearAreaLoads_200x100.png");
          }
        }

        public static Uri LinearRestraint_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "LinearRestraint_24x24.png");
          }
        }

        public static Uri LineLoads_200X100_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "LineLoads_200x100.png");
          }
        }

        public static Uri Loads_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Loads_32x32.png");
          }
        }

        public static Uri Measure_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Measure_24x24.png");
          }
        }

        public static Uri Menu_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Menu_16x16.png");
          }
        }

        public static Uri Merge_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Merge_24x24.png");
          }
        }

        public static Uri Mirror_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Mirror_24x24.png");
          }
        }

        public static Uri ModelDisplay_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "ModelDisplay_32x32.png");
          }
        }

        public static Uri Move_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Move_24x24.png");
          }
        }

        public static Uri NewFile_16X16_Uri
        {
          get
          {
            // NewFile word order again; this Uri points at a different file than
            // FileNew_16X16_Uri.
            return GetResourceUrl(OwnerType, RootType, "NewFile_16x16.png");
          }
        }

        public static Uri NewPattern_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "NewPattern_32x32.png");
          }
        }

        public static Uri NewRow_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "NewRow_16x16.png");
          }
        }

        public static Uri NewWindow_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "NewWindow_24x24.png");
          }
        }

        public static Uri NodalRestraint_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "NodalRestraint_24x24.png");
          }
        }

        public static Uri NodeCircular_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "NodeCircular_24x24.png");
          }
        }

        public static Uri NodeLinear_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "NodeLinear_24x24.png");
          }
        }

        public static Uri Nodes_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Nodes_32x32.png");
          }
        }

        public static Uri NodeSingle_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "NodeSingle_24x24.png");
          }
        }

        public static Uri ObjectSnap_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "ObjectSnap_16x16.png");
          }
        }

        public static Uri OffsetSlab_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "OffsetSlab_24x24.png");
          }
        }

        public static Uri Open_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Open_16x16.png");
          }
        }

        public static Uri Ortho_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Ortho_16x16.png");
          }
        }

        /// <summary>
        /// PlateDesignCriteriaOne Uri; the Two variant follows with its own literal.
        /// </summary>
        public static Uri PlateDesignCriteriaOne_160X100_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "PlateDesignCriteriaOne_160x100.png");
          }
        }

        public static Uri PlateDesignCriteriaTwo_160X100_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "PlateDesignCriteriaTwo_160x100.png");
          }
        }

        public static Uri PointLoad_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "PointLoad_24x24.png");
          }
        }

        public static Uri PointLoads_200X100_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "PointLoads_200x100.png");
          }
        }

        public static Uri Polygon_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Polygon_24x24.png");
          }
        }

        public static Uri PrintExport_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "PrintExport_24x24.png");
          }
        }

        public static Uri Project_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Project_32x32.png");
          }
        }

        public static Uri Rectangle_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Rectangle_24x24.png");
          }
        }

        public static Uri Redo_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Redo_16x16.png");
          }
        }

        public static Uri Redo_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Redo_24x24.png");
          }
        }

        public static Uri Reporter_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Reporter_32x32.png");
          }
        }

        public static Uri Restraints_200X100_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Restraints_200x100.png");
          }
        }

        public static Uri Restraints_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Restraints_32x32.png");
          }
        }

        public static Uri Results_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Results_32x32.png");
          }
        }

        public static Uri Rotate_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Rotate_24x24.png");
          }
        }

        public static Uri Save_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Save_16x16.png");
          }
        }

        public static Uri SaveExit_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "SaveExit_32x32.png");
          }
        }

        public static Uri SeeMore_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "SeeMore_16x16.png");
          }
        }

        public static Uri Select_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Select_24x24.png");
          }
        }

        public static Uri SelectionTool_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "SelectionTool_32x32.png");
          }
        }

        public static Uri SendBackward_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "SendBackward_24x24.png");
          }
        }

        public static Uri SendToBack_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "SendToBack_24x24.png");
          }
        }

        /// <summary>
        /// Settings Uri properties come in all three suffixes, one literal each.
        /// </summary>
        public static Uri Settings_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Settings_16x16.png");
          }
        }

        public static Uri Settings_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Settings_24x24.png");
          }
        }

        public static Uri Settings_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Settings_32x32.png");
          }
        }

        public static Uri Snap_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Snap_16x16.png");
          }
        }

        public static Uri Solve_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Solve_32x32.png");
          }
        }

        public static Uri Sort_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Sort_16x16.png");
          }
        }

        public static Uri Split_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Split_24x24.png");
          }
        }

        /// <summary>
        /// The Uri for the first sp-prefixed file. A caller comparing it with a hand-built path
        /// must include the sp that the property name lacks.
        /// </summary>
        public static Uri Wall_RGB_177X70_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "spWall_RGB_177x70.png");
          }
        }

        /// <summary>
        /// Uri for the 180x71 sp-prefixed file; the name again omits the sp.
        /// </summary>
        public static Uri Wall_RGB_180X71_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "spWall_RGB_180x71.png");
          }
        }

        /// <summary>
        /// Uri for the sp-prefixed 550x350 file, the widest suffix here.
        /// </summary>
        public static Uri WallActivatorSplash_550X350_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "spWallActivatorSplash_550x350.png");
          }
        }

        public static Uri Stiffener_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Stiffener_24x24.png");
          }
        }

        public static Uri Stiffener_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Stiffener_32x32.png");
          }
        }

        public static Uri StiffenerCircle_160X100_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "StiffenerCircle_160x100.png");
          }
        }

        /// <summary>
        /// First of four StiffenerDesignCriteria* Uri properties, mirroring the other two blocks.
        /// </summary>
        public static Uri StiffenerDesignCriteriaCircular_160X100_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "StiffenerDesignCriteriaCircular_160x100.png");
          }
        }

        public static Uri StiffenerDesignCriteriaNormal_160X100_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "StiffenerDesignCriteriaNormal_160x100.png");
          }
        }

        public static Uri StiffenerDesignCriteriaParallel_160X100_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "StiffenerDesignCriteriaParallel_160x100.png");
          }
        }

        public static Uri StiffenerDesignCriteriaRectangular_160X100_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "StiffenerDesignCriteriaRectangular_160x100.png");
          }
        }

        /// <summary>
        /// First of three StiffenerFlange* Uri properties, mirroring the other two blocks.
        /// </summary>
        public static Uri StiffenerFlangeBack_160X100_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "StiffenerFlangeBack_160x100.png");
          }
        }

        public static Uri StiffenerFlangeFront_160X100_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "StiffenerFlangeFront_160x100.png");
          }
        }

        public static Uri StiffenerFlangeMiddle_160X100_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "StiffenerFlangeMiddle_160x100.png");
          }
        }

        public static Uri StiffenerNull_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "StiffenerNull_24x24.png");
          }
        }

        public static Uri Templates_114X80_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Templates_114x80.png");
          }
        }

        public static Uri Templates_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Templates_16x16.png");
          }
        }

        public static Uri TutorialVideos_114X80_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "TutorialVideos_114x80.png");
          }
        }

        public static Uri Undo_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Undo_16x16.png");
          }
        }

        public static Uri Undo_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Undo_24x24.png");
          }
        }

        public static Uri UniformAreaLoad_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "UniformAreaLoad_24x24.png");
          }
        }

        public static Uri UniformAreaLoads_200X100_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "UniformAreaLoads_200x100.png");
          }
        }

        public static Uri UniformLinearLoad_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "UniformLinearLoad_24x24.png");
          }
        }

        public static Uri Viewports_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Viewports_32x32.png");
          }
        }

        /// <summary>
        /// Wall_32X32_Uri uses the literal without sp, so it names a different file from the
        /// Wall_RGB Uris.
        /// </summary>
        public static Uri Wall_32X32_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Wall_32x32.png");
          }
        }

        public static Uri Warning_16X16_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Warning_16x16.png");
          }
        }

        public static Uri Window2Horizontal_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Window2Horizontal_24x24.png");
          }
        }

        public static Uri Window2Vertical_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Window2Vertical_24x24.png");
          }
        }

        /// <summary>
        /// Last property of the class. Window4Equal_24x24.png closes all three blocks, so a new
        /// file added after it must be added after it in each block, or wherever the other two
        /// blocks place it.
        /// </summary>
        public static Uri Window4Equal_24X24_Uri
        {
          get
          {
            return GetResourceUrl(OwnerType, RootType, "Window4Equal_24x24.png");
          }
        }
    }
}
