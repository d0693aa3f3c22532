using System.Globalization;
using System.Windows.Input;
using System.Windows.Threading;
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

        /// <summary>The X value once typed and moved past (Tab); null while X is being typed.</summary>
        private double? typedX;

        /// <summary>Text typed into the current box.</summary>
        private string typedText = string.Empty;

        /// <summary>The nested loop of <see cref="OpenInputDirectly"/> while it waits; else null.</summary>
        private DispatcherFrame directInput;

        /// <summary>The values <see cref="OpenInputDirectly"/> commits when nothing is typed.</summary>
        private Point3D directInputValues;

        private DynamicInputResultState directInputResult;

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
        /// Opens the input prefilled with the given values and waits (a nested dispatcher loop)
        /// until Enter or a click commits them, or what was typed instead, to the active tool, or
        /// Escape or a change of the active tool cancels. With the input off or display-only there
        /// is nothing to type, so the given values are committed at once.
        /// </summary>
        public DynamicInputResultState OpenInputDirectly(Point3D point)
        {
            if (!Config.Enabled || Config.EnableDisplayOnly)
            {
                return CommitInput(point);
            }

            directInputValues = point;
            directInputResult = DynamicInputResultState.Canceled;
            directInput = new DispatcherFrame();
            Config.Active = true;
            Dispatcher.PushFrame(directInput);
            directInput = null;
            return directInputResult;
        }

        /// <summary>True while <see cref="OpenInputDirectly"/> waits for the input.</summary>
        public bool IsOpenDirectly => directInput != null;

        /// <summary>
        /// Gives typed values to the editor's active tool: it validates them, then takes the point
        /// they give (added to LastInputPoint outside the regular mode) as a commit. Canceled when
        /// the tool rejects the values or does not take the point.
        /// </summary>
        public DynamicInputResultState CommitInput(Point3D typed)
        {
            var tool = editor.ActiveTool;
            var point = ToPoint(typed);
            var validation = new DynamicInputValueValidationEventArgs(DynamicInputCoordinateType.CoordinateY, typed.X, typed.Y, point - (Config.LastInputPoint ?? new Point3D()));
            tool?.HandleDynamicInputCoordinateValidation(validation);
            if (tool == null || validation.ErrorMessage != null)
            {
                return DynamicInputResultState.Canceled;
            }

            InputValue = point;
            var args = new DynamicInputCoordinateEventArgs(point, typed.X);
            tool.HandleDynamicInputCoordinateCommited(args);
            return args.Handled ? DynamicInputResultState.Commited : DynamicInputResultState.Canceled;
        }

        /// <summary>
        /// Types into the input boxes while the input takes values: digits, '.' and '-' go to the
        /// current box, Tab or ',' moves to the Y box, Back deletes, Enter commits to the active
        /// tool and Escape drops the typed values. True when the key was taken.
        /// </summary>
        public bool HandleKey(Key key)
        {
            // The input opened directly takes keys until it ends, even if a tool hides the input
            // meanwhile.
            if (directInput == null && (!Config.Enabled || Config.EnableDisplayOnly))
            {
                return false;
            }

            string character = key >= Key.D0 && key <= Key.D9 ? ((char)('0' + (key - Key.D0))).ToString()
                : key >= Key.NumPad0 && key <= Key.NumPad9 ? ((char)('0' + (key - Key.NumPad0))).ToString()
                : key == Key.OemPeriod || key == Key.Decimal ? "."
                : key == Key.OemMinus || key == Key.Subtract ? "-"
                : null;
            if (character != null)
            {
                Config.Active = true;
                typedText += character;
                var args = new DynamicInputCoordinateEventArgs(ToPoint(TypedValues()), TypedValues().X);
                editor.ActiveTool?.HandleDynamicInputCoordinateChange(args);
                return true;
            }

            if (!Config.Active && directInput == null)
            {
                return false;
            }

            switch (key)
            {
                case Key.Tab:
                case Key.OemComma:
                    typedX = Parse(typedText);
                    typedText = string.Empty;
                    return true;
                case Key.Back:
                    typedText = typedText.Length > 0 ? typedText.Substring(0, typedText.Length - 1) : typedText;
                    return true;
                case Key.Enter:
                    // With nothing typed, Enter stays the tool's key, except in the input opened
                    // directly, where it commits the values the input was opened with.
                    bool nothingTyped = typedText.Length == 0 && typedX == null;
                    if (nothingTyped && directInput == null)
                    {
                        return false;
                    }

                    var typed = nothingTyped ? directInputValues : TypedValues();
                    ClearTyped();
                    EndDirectInput(CommitInput(typed));
                    return true;
                case Key.Escape:
                    ClearTyped();
                    EndDirectInput(DynamicInputResultState.Canceled);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>The typed X (or the one being typed) and Y; a box left empty gives 0.</summary>
        private Point3D TypedValues() => typedX == null
            ? new Point3D(Parse(typedText) ?? 0, 0)
            : new Point3D(typedX.Value, Parse(typedText) ?? 0);

        /// <summary>The point typed values give: added to LastInputPoint outside the regular mode.</summary>
        private Point3D ToPoint(Point3D typed) =>
            (Config.Mode == DynamicInputMode.Regular ? new Point3D() : Config.LastInputPoint ?? new Point3D()) + typed;

        private void EndDirectInput(DynamicInputResultState result)
        {
            if (directInput != null)
            {
                directInputResult = result;
                directInput.Continue = false;
            }
        }

        private static double? Parse(string text) =>
            double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : (double?)null;

        private void ClearTyped()
        {
            typedX = null;
            typedText = string.Empty;
            Config.Active = false;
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
