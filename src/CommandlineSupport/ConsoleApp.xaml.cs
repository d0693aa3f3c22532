using System.Windows;

namespace CommandlineSupport
{
    /// <summary>
    /// The command-line program's application object: it holds the application resources the
    /// report pictures and localized texts are looked up in, and shows no window.
    /// </summary>
    public partial class ConsoleApp : Application
    {
    }
}
