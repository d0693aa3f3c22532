/*
 * Contract with two parameterless calls, one that updates and one that clears entities.
 */
namespace CustomEntities
{
    internal interface DynamicDimensionsRendererBase
    {
        void Update();
        void ClearEntities();
    }
}
