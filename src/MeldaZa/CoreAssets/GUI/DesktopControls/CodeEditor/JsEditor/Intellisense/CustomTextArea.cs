/*
 * Extends the AvalonEdit text area with a list of right-side margin elements and two editing
 * helpers. The constructor subscribes to changes in RightMargins, so each added element that
 * implements ITextViewConnect is attached to TextView and each removed one is detached.
 * GetDeletableSegments asks the read-only section provider which parts of a range may be deleted
 * and checks its answer. RemoveSelectedText clears the current selection.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Rendering;
namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
    public sealed class CustomTextArea : TextArea
    {
        static CustomTextArea()
        {
            // Makes WPF look up a style keyed by CustomTextArea rather than inheriting the
            // TextArea style key.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomTextArea), new FrameworkPropertyMetadata(typeof(CustomTextArea)));
        }
        public ObservableCollection<UIElement> RightMargins { get; } = new ObservableCollection<UIElement>();
        public CustomTextArea()
        {
            RightMargins.CollectionChanged += RightMargins_CollectionChanged;
        }
        internal ISegment[] GetDeletableSegments(ISegment segment)
        {
            System.Collections.Generic.IEnumerable<ISegment> deletableSegments = ReadOnlySectionProvider.GetDeletableSegments(segment);
            if (deletableSegments == null)
                throw new System.InvalidOperationException("ReadOnlySectionProvider.GetDeletableSegments returned null");
            var result = deletableSegments.ToArray();
            // pos tracks the end of the last accepted segment, so segments must be ascending,
            // non-overlapping and inside the input. Example: input 10–30 with segments 12–15 and
            // 20–25 moves pos 10→15→25 and passes, but a second segment starting at 14 throws.
            int pos = segment.Offset;
            for (int i = 0; i < result.Length; i++)
            {
                if (result[i].Offset < pos)
                    throw new System.InvalidOperationException(
                        "ReadOnlySectionProvider returned incorrect segments (outside of input segment / wrong order)");
                pos = result[i].EndOffset;
            }
            if (pos > segment.EndOffset)
                throw new System.InvalidOperationException(
                    "ReadOnlySectionProvider returned incorrect segments (outside of input segment / wrong order)");
            return result;
        }
        internal void RemoveSelectedText()
        {
            if (this.Document == null)
                return;
            // Deletes the selection by replacing it with an empty string.
            this.Selection.ReplaceSelectionWithText(string.Empty);
        }
        private void RightMargins_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                // OfType skips elements that do not implement ITextViewConnect, so they are never
                // connected or disconnected.
                foreach (var marginToRemove in e.OldItems.OfType<ITextViewConnect>())
                {
                    marginToRemove.RemoveFromTextView(TextView);
                }
            }
            if (e.NewItems != null)
            {
                foreach (var marginToAdd in e.NewItems.OfType<ITextViewConnect>())
                {
                    marginToAdd.AddToTextView(TextView);
                }
            }
        }
    }
}
