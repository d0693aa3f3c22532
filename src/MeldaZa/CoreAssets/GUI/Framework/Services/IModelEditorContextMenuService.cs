/*
 * Declares an empty service interface with no members to implement.
 */
namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    public interface IModelEditorContextMenuService
    {
    }
}
