using EditorContracts;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Select.Tools.Select;
using Wall.Editor.MoveTool;

namespace WallEditing;

/// <summary>
/// The lateral offset command of the select scope: while enabled, a face (edge) of the single
/// selected slab is picked by its grip and moved parallel to itself.
/// </summary>
internal sealed class FaceSelectionTool : OffsetSlabEdgeToolImpl, FaceTool
{
    private bool isEnabled;

    public FaceSelectionTool(ToolServices services, MoveModelTool moveModelTool)
        : base(services, moveModelTool)
    {
    }

    public bool IsEnabled
    {
        get => isEnabled;
        set
        {
            if (isEnabled == value)
            {
                return;
            }

            isEnabled = value;
            if (isEnabled)
            {
                StartDynamicInput(Strings.StringSelectReferenceObject, true, false, true);
            }
            else
            {
                Cancel();
            }
        }
    }
}
