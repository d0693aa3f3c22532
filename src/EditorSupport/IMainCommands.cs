/*
 * Gathers the main window's commands, each as an IDelegateCommandProxy. They run from file actions
 * such as New, Open, Save, SaveAs and Close through report, results, unit system, scope,
 * definition, template and export actions. All are get-only, so callers can use them but cannot
 * swap them. RefreshCommands is the only method and takes no command argument.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls;

namespace EditorSupport
{
    internal interface IMainCommands
    {
        IDelegateCommandProxy OpenSettings { get; }

        IDelegateCommandProxy Undo { get; }

        IDelegateCommandProxy Redo { get; }

        IDelegateCommandProxy Save { get; }

        IDelegateCommandProxy Open { get; }

        IDelegateCommandProxy OpenExamples { get; }

        IDelegateCommandProxy New { get; }

        IDelegateCommandProxy SaveAs { get; }

        IDelegateCommandProxy Close { get; }

        IDelegateCommandProxy AddToReport { get; }

        IDelegateCommandProxy PrintExport { get; }

        IDelegateCommandProxy OpenReporter { get; }

        IDelegateCommandProxy OpenResults { get; }

        IDelegateCommandProxy CleanReport { get; }

        IDelegateCommandProxy ChangeUnitSystem { get; }

        IDelegateCommandProxy ActivateScope { get; }

        IDelegateCommandProxy OpenDefinitions { get; }

        IDelegateCommandProxy OpenDefinitionsWithParameters { get; }

        IDelegateCommandProxy OpenTemplatesSelector { get; }

        IDelegateCommandProxy Export { get; }

        void RefreshCommands();
    }
}
