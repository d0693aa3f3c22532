/*
 * String-to-string formatting contract with a single Format call.
 */
namespace TextReportInternals
{
    public interface Deformatter
    {
        string Format(string text);
    }
}
