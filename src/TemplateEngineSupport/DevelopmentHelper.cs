namespace MeldaZa.CoreAssets.GUI.Framework.Core;

/// <summary>
/// Tells whether the program runs under a developer's debugger, where templates get extra
/// diagnostics.
/// </summary>
internal static class DevelopmentHelper
{
    public static bool ExecutesOnDevelopmentMachine() => System.Diagnostics.Debugger.IsAttached;
}
