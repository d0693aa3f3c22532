using devDept.Geometry;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    /// <summary>
    /// Dynamic input of an editor: the coordinate boxes and prompt shown next to the cursor. Keeps
    /// the input state; the boxes themselves are not drawn here.
    /// </summary>
    public sealed class DynamicInputProvider
    {
        private readonly EyeshotEditor editor;

        public DynamicInputProvider(EyeshotEditor editor)
        {
            this.editor = editor;
        }

        public DynamicInputConfig Config { get; } = new DynamicInputConfig();

        /// <summary>Whether the input boxes move with the insertion point instead of the cursor.</summary>
        public bool ShouldFollowInsertionPoint { get; set; }

        /// <summary>Screen point where the input boxes are drawn; null hides them.</summary>
        public Point3D DrawLocation { get; set; }

        public string Prompt { get; private set; }

        /// <summary>World point the current input refers to.</summary>
        public Point3D InputValue { get; private set; }

        public void SetPrompt(string prompt) => Prompt = prompt;

        public void SetInputValue(Point3D point) => InputValue = point;

        /// <summary>Places the input boxes at a world point.</summary>
        public void SetWindowPosition(Point3D point) => DrawLocation = editor.WorldToScreen(point);

        /// <summary>Follows the mouse: the boxes show the point's coordinates next to it.</summary>
        public void HandleEditorMousePositionChanged(Point3D point)
        {
            InputValue = point;
            if (Config.Enabled && !ShouldFollowInsertionPoint && point != null)
            {
                DrawLocation = editor.WorldToScreen(point);
            }
        }

        /// <summary>Activates the input boxes for typing.</summary>
        public void OpenInput() => Config.Active = true;

        /// <summary>
        /// Opens the input at a point and waits for the user to commit or cancel it; without an
        /// input window here the input is canceled.
        /// </summary>
        public DynamicInputResultState OpenInputDirectly(Point3D point)
        {
            InputValue = point;
            Config.Active = false;
            return DynamicInputResultState.Canceled;
        }
    }

    /// <summary>How the dynamic input interprets and shows the typed values.</summary>
    public sealed class DynamicInputConfig
    {
        public bool Enabled { get; set; }

        /// <summary>Whether the input boxes are open for typing.</summary>
        public bool Active { get; set; }

        public bool EnabledAndActive => Enabled && Active;

        /// <summary>Whether the boxes only show coordinates and take no input.</summary>
        public bool EnableDisplayOnly { get; set; }

        public bool ShowInputBoxes { get; set; } = true;

        public DynamicInputMode Mode { get; set; }

        /// <summary>Point relative inputs are measured from.</summary>
        public Point3D LastInputPoint { get; set; }

        public System.Windows.Controls.Orientation OrthogonalOrientation { get; set; }

        public DynamicInputValueConfig XValue { get; } = new DynamicInputValueConfig();

        public DynamicInputValueConfig YValue { get; } = new DynamicInputValueConfig();
    }

    /// <summary>One coordinate box of the dynamic input.</summary>
    public sealed class DynamicInputValueConfig
    {
        public bool Enabled { get; set; } = true;

        /// <summary>Unit symbol shown after the value.</summary>
        public string Unit { get; set; }
    }
}
