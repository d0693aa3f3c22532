/*
 * Holds three flags, all false by default, describing an alignment outcome.
 */
namespace Wall.Editor.MoveTool
{
    internal sealed class AlignResult
    {
        public bool Success { get; set; } = false;
        public bool NoObjectToAlign { get; set; } = false;
        public bool EditError { get; set; } = false;
    }
}
