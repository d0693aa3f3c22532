/*
 * Helper whose text method returns an empty string and whose visitor method does nothing.
 */
namespace DockedViewports
{
    internal sealed class PlaceholderSource
    {
        public string EmptyText()
        {
            return string.Empty;
        }
        
        public void Visit(DockedViewports.PlaceholderSource source)
        {
        }
    }
}
