using System.Windows.Input;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.SearchAndReplace
{
   /// <summary>
   /// Commands bound by the search and replace panel to replace the current match or all matches.
   /// </summary>
   public static class ReplaceCommands
   {
      public static readonly RoutedCommand Replace = new RoutedCommand("Replace", typeof(SearchAndReplacePanel));

      public static readonly RoutedCommand ReplaceAll = new RoutedCommand("ReplaceAll", typeof(SearchAndReplacePanel));
   }
}
