// NodesEditorScopePanelView imports the namespace MeldaZa.Controls; none of its types is used there.
namespace MeldaZa.Controls
{
}
