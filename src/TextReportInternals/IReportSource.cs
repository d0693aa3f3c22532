/*
 * Page cursor over a text report: HasNextPage, CurrentPage, and a MoveNext that returns a bool.
 */
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.Text;

namespace TextReportInternals
{
    public interface IReportSource
    {
        bool HasNextPage
        {
            get;
        }

        TextReportPage CurrentPage
        {
            get;
        }

        bool MoveNext();
    }
}
