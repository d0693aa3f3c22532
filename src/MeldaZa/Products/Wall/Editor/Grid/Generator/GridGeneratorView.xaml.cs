/*
 * WPF window for the grid generator. It passes binding validation errors from its controls to
 * listeners through BindingValidationOccurred, and it hides rather than closes so the same
 * instance can be shown again. ValidateControls sends a synthetic Return key-up to each enabled
 * text box, so Return handling on those boxes runs before the view model reads its error state.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Helpers;
using MeldaZa.CoreAssets.GUI.DesktopControls.Utils;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using Telerik.Windows.Controls;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Grid.Generator;

public sealed partial class GridGeneratorView : WallBaseWindow, IDockableHost, IDockLayoutHost, ICommandRegistrar, IPanelView, EditorContracts.IGridGeneratorView
{
	public GridGeneratorView()
	{
		InitializeComponent();
		// Validation.ErrorEvent bubbles, so this single handler on the window receives errors from
		// every child binding that raises it. The window is reported as the sender in place of the
		// control.
		AddHandler(System.Windows.Controls.Validation.ErrorEvent, new System.EventHandler<ValidationErrorEventArgs>((sender, e) => BindingValidationOccurred?.Invoke(this, e)));
	}

	public event System.EventHandler<ValidationErrorEventArgs> BindingValidationOccurred;

	public MeldaZa.CoreAssets.GUI.Framework.IViewModel ViewModel => DataContext as MeldaZa.CoreAssets.GUI.Framework.IViewModel;

	public void SetViewModel(MeldaZa.CoreAssets.GUI.Framework.IViewModel viewModel)
	{
		DataContext = viewModel;
	}

	void MeldaZa.CoreAssets.GUI.Framework.IWindow.SetOwner(object owner)
	{
		SetOwner(owner as Window);
	}

	/// <summary>
	/// The generator window is made once and reopened, so closing it only hides it.
	/// </summary>
	protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
	{
		base.OnClosing(e);
		// The window is hidden only when no earlier Closing handler has already cancelled the
		// close. base.OnClosing runs first so those handlers get their say.
		if (!e.Cancel)
		{
			e.Cancel = true;
			Hide();
		}
	}

	public void ValidateControls()
	{
		// Only enabled boxes are touched, so disabled inputs keep their current binding state.
		this.ChildrenOfType<TextBox>().Where((TextBox item) => item.IsEnabled).ForEach(SimulateEnterPreviewKeyUpOnCustomTextBox);
		this.ChildrenOfType<RadWatermarkTextBox>().Where((RadWatermarkTextBox item) => item.IsEnabled).ForEach(SimulateEnterPreviewKeyUpOnCustomTextBox);
	}

	/// <summary>
	/// Return pushes the control's current value into its bound source without waiting for the
	/// control to lose focus.
	/// </summary>
	private void UIElement_OnKeyUp(object sender, KeyEventArgs e)
	{
		if (e.Key == Key.Return)
		{
			BindingHelper.UpdateBindingSource((DependencyObject)sender, false);
		}
	}

	private void SimulateEnterPreviewKeyUpOnCustomTextBox(TextBox textBox)
	{
		// PresentationSource.FromVisual returns null for a text box that is not connected to a
		// shown window. The event then carries no source.
		textBox.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, PresentationSource.FromVisual(textBox), 0, Key.Return)
		{
			RoutedEvent = Keyboard.PreviewKeyUpEvent
		});
	}
}
