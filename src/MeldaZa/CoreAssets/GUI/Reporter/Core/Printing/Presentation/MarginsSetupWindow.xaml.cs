/*
 * Hosts the margin dialog, where Escape closes it and closing only hides it so the same instance
 * can be shown again.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Printing.Presentation;

public sealed partial class MarginsSetupWindow
{
    public MarginsSetupWindow()
    {
        InitializeComponent();
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        if (e.Key == Key.Escape)
        {
            // Goes through Close, so OnClosing below still turns this into a hide.
            Close();
        }
        else
        {
            base.OnKeyUp(e);
        }
    }

    protected override void OnClosing(CancelEventArgs e)
    {
        // The close is cancelled and the window collapsed instead, keeping it reusable.
        e.Cancel = true;
        Visibility = Visibility.Collapsed;
        base.OnClosing(e);
    }
}
