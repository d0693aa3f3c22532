/*
 * Text box that keeps showing the newest text at its bottom.
 */
namespace MeldaZa.Products.Wall.Controls
{
	public sealed class BottomScrolledTextBox : System.Windows.Controls.TextBox
	{
		/// <summary>
		/// After each text change, the base handling runs first, then the caret moves to the end
		/// and the view scrolls there.
		/// </summary>
		protected override void OnTextChanged(System.Windows.Controls.TextChangedEventArgs e)
		{
			base.OnTextChanged(e);
			this.CaretIndex = base.Text.Length;
			this.ScrollToEnd();
		}
	}
}
