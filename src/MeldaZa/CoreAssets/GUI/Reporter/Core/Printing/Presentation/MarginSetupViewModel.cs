/*
 * Lets the user edit four page margins in a modal window and copies them back only when the dialog
 * is confirmed with no validation errors. EditMargins resets the result flag, sets the header and
 * step size, and loads the margins through the setters, which validate each value. It then blocks
 * on ShowDialog. The OK command ends the dialog with a positive result only when HasErrors is
 * false, while Cancel just closes. One window is created in the constructor and reused for every
 * call, because closing it only hides it.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

using Telerik.Windows.Controls;

using DialogService = MeldaZa.CoreAssets.GUI.Framework.Services.IDialogService;
using static MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions;
using Resources = MeldaZa.CoreAssets.GUI.Reporter.Core.Resources.Localization;

using NotifyPropertyChangedObjectWithValidation = MeldaZa.CoreAssets.GUI.DesktopControls.Data.NotifyPropertyChangedObjectWithValidation;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Printing.Presentation;

public sealed class MarginSetupViewModel : NotifyPropertyChangedObjectWithValidation
{
    private readonly DialogService dialogService;
    private readonly MarginsSetupWindow marginsSetupWindow;
    /// <summary>
    /// True only after OK is pressed with no errors; EditMargins reads it once the dialog returns.
    /// </summary>
    private bool isOk;
    private double _top;
    private double _left;
    private double _right;
    private double _bottom;
    private string? _groupBoxHeader;
    /// <summary>
    /// Step size offered to the window, chosen per unit by EditMargins.
    /// </summary>
    private double _smallChange;

    public MarginSetupViewModel(DialogService dialogService)
    {
        this.dialogService = dialogService;
        marginsSetupWindow = new MarginsSetupWindow();
        // The active window owns the dialog, or the main window if none is active.
        marginsSetupWindow.Owner = System.Windows.Application.Current.Windows.OfType<Window>()
                                       .FirstOrDefault(w => w.IsActive)
                                  ?? System.Windows.Application.Current.MainWindow;
        CancelCommand = new DelegateCommand(CancelCommandOnExecute);
        OkCommand = new DelegateCommand(OkCommandOnExecute);
        // The window binds to this instance, so the commands and margin properties below drive it.
        marginsSetupWindow.DataContext = this;
    }

    public double SmallChange
    {
        get => _smallChange;
        set
        {
            // Notification, and validation for the margins, happen only when the value actually
            // changes.
            if (_smallChange != value)
            {
                _smallChange = value;
                RaisePropertyChanged(nameof(SmallChange));
            }
        }
    }

    public double Left
    {
        get => _left;
        set
        {
            if (_left != value)
            {
                _left = value;
                // CallerMemberName passes "Left" here, so the error is filed under this property:
                // Left = -1 adds one, a later Left = 2 removes it.
                ValidateNonZeroMargin(value);
                RaisePropertyChanged(nameof(Left));
            }
        }
    }

    public string GroupBoxHeader
    {
        get => _groupBoxHeader;
        set
        {
            if (_groupBoxHeader != value)
            {
                _groupBoxHeader = value;
                RaisePropertyChanged(nameof(GroupBoxHeader));
            }
        }
    }

    public double Bottom
    {
        get => _bottom;
        set
        {
            if (_bottom != value)
            {
                _bottom = value;
                ValidateNonZeroMargin(value);
                RaisePropertyChanged(nameof(Bottom));
            }
        }
    }

    public double Right
    {
        get => _right;
        set
        {
            if (_right != value)
            {
                _right = value;
                ValidateNonZeroMargin(value);
                RaisePropertyChanged(nameof(Right));
            }
        }
    }

    public double Top
    {
        get => _top;
        set
        {
            if (_top != value)
            {
                _top = value;
                ValidateNonZeroMargin(value);
                RaisePropertyChanged(nameof(Top));
            }
        }
    }

    public DelegateCommand OkCommand { get; }
    public DelegateCommand CancelCommand { get; }

    public bool EditMargins(PageMarginsViewModel margins, string unitsString)
    {
        // The instance is reused, so a previous OK must not carry over into this call.
        isOk = false;
        GroupBoxHeader = string.Format("Margins ({0})", unitsString);
        // A units string such as "Inches" gives steps of 0.1; any string without "Inch" gives
        // steps of 5.
        SmallChange = unitsString.IndexOf("Inch", StringComparison.OrdinalIgnoreCase) >= 0 ? 0.1 : 5;

        // Assigned through the setters so each value is validated and the window is notified.
        Top    = margins.Top;
        Left   = margins.Left;
        Right  = margins.Right;
        Bottom = margins.Bottom;

        // Blocks until the window is dismissed by OK, Cancel or Escape.
        marginsSetupWindow.ShowDialog();

        // On Cancel or Escape the caller's margins stay untouched.
        if (isOk)
        {
            margins.Left   = Left;
            margins.Right  = Right;
            margins.Top    = Top;
            margins.Bottom = Bottom;
        }

        return isOk;
    }

    private void OkCommandOnExecute(object? obj)
    {
        // HasErrors includes every error that ValidateNonZeroMargin filed, so one bad margin keeps
        // the window open.
        if (!HasErrors)
        {
            isOk = true;
            marginsSetupWindow.Close();
        }
        else
        {
            dialogService.Error(Resources.Localization.StringPleaseFixValidationErrors.AppendPeriod());
        }
    }

    private void ValidateNonZeroMargin(double absoluteMargin, [CallerMemberName] string? property = null)
    {
        // Zero and negative values both fail.
        if (absoluteMargin <= 0)
        {
            AddError(property!, Resources.Localization.StringTheValueMustBeGreaterThanZero.AppendPeriod());
        }
        else
        {
            RemoveError(property!);
        }
    }

    private void CancelCommandOnExecute(object? obj)
    {
        // isOk stays false, so EditMargins leaves the margins unchanged.
        marginsSetupWindow.Close();
    }
}
