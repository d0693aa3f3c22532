using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using MeldaZa.CoreAssets.GUI.DesktopControls.Utils;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Control = System.Windows.Controls.Control;
using TextBox = System.Windows.Controls.TextBox;

namespace MeldaZa.CoreAssets.GUI.Framework.IO
{
    public sealed partial class MouseAndKeyboardService : IMouseAndKeyboardService
    {
        private readonly Dictionary<int, string> controlsValueCache = new Dictionary<int, string>();

        #region IMouseAndKeyboardService Members

        /// <summary>
        /// Tests whether the key is in a pressed state for the current keyboard. This method is intended for implementing global hot keys; otherwise you should use the routed events.
        /// </summary>
        /// <param name="key">The key that should be tested.</param>
        /// <returns>true if the key is pressed; otherwise false.</returns>
        public bool IsKeyDown(Key key)
        {
            return Keyboard.IsKeyDown(key);
        }

        public bool IsAnyModifierKeyPressed()
        {
            // True while any of Alt, Control, Shift or Windows is held.
            return Keyboard.Modifiers != default(ModifierKeys);
        }

        public bool IsFocusedElementInError()
        {
            var frameworkElement = Keyboard.FocusedElement as FrameworkElement;
            return frameworkElement != null && System.Windows.Controls.Validation.GetHasError(frameworkElement);
        }

        public bool CommitEditionOfFocusedInputElementExt(bool checkValueCommited = false)
        {
            var frameworkElement = Keyboard.FocusedElement as FrameworkElement;
            // Uses the text cache, so repeated calls with unchanged text do not commit again.
            return CommitEditionExt(frameworkElement, useCache: true, checkValueCommited);
        }

        public void CommitEditionOfFocusedInputElement()
        {
            var frameworkElement = Keyboard.FocusedElement as FrameworkElement;

            if (frameworkElement == null)
            {
                return;
            }

            // Moving focus away raises LostFocus, so bindings that update on lost focus push the
            // pending text to the source. When there is no next element, the previous one is tried
            // instead.
            if (!frameworkElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next)))
            {
                frameworkElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            }

            var textBoxBase = frameworkElement as TextBoxBase;

            if (textBoxBase != null)
            {
                // Turning undo off and back on clears the undo stack, so undo cannot restore
                // pre-commit text. The element's original setting is kept.
                var isUndoEnabled = textBoxBase.IsUndoEnabled;
                textBoxBase.IsUndoEnabled = false;
                textBoxBase.IsUndoEnabled = isUndoEnabled;
            }

            // Focus returns to the same element so the user keeps their place after the commit.
            frameworkElement.Focus();

            var textBox = textBoxBase as TextBox;

            if (textBox != null)
            {
                // Clears any selection left by refocusing, so the next keystroke does not replace
                // highlighted text.
                textBox.SelectionLength = 0;
            }
        }

        /// <summary>
        /// Resets UI elements bound to a value using Binding.UpdateSourceTrigger=Explicit
        /// (this should be used when previous validation fails and that removes the UI error presentation on the form).
        /// </summary>
        /// <remarks>
        /// This method only clears the errors. It doesn't add new ones.
        /// </remarks>
        public void ClearBindingValidationErrors(object view)
        {
            var parent = view as DependencyObject;
            if (parent == null)
            {
                return;
            }

            var textBoxes = parent.ChildrenOfType<TextBox>();
            foreach (var textBox in textBoxes)
            {
                // Only consider errors raised at the converted proposed value step
                if (!System.Windows.Controls.Validation.GetErrors(textBox).Any(item => item.RuleInError?.ValidationStep == ValidationStep.ConvertedProposedValue))
                {
                    continue;
                }

                // Only the first attached BoundValueInfoBehavior is used. Text boxes without one
                // keep their error display.
                var revertToLastValueBehavior = System.Windows.Interactivity.Interaction.GetBehaviors(textBox).OfType<BoundValueInfoBehavior>().FirstOrDefault();
                revertToLastValueBehavior?.RevertToLastValue(null, false);
            }
        }

        public IList<string> GetBindingValidationErrors(object view)
        {
            var parent = view as UIElement;
            // Returns null, not an empty list, when the view is not a UIElement or is hidden.
            // IsVisible is also false when an ancestor is hidden.
            if (parent == null || !parent.IsVisible || parent.Visibility != Visibility.Visible)
            {
                return null;
            }

            var validationErrors = new List<string>();
            var textBoxes = parent.ChildrenOfType<TextBox>();

            foreach (var textBox in textBoxes)
            {
                if (!textBox.IsVisible || textBox.Visibility != Visibility.Visible)
                {
                    continue;
                }

                // Only the first qualifying error per text box is used. It must come from an
                // exception rule or a conversion-step rule.
                var validationError = System.Windows.Controls.Validation.GetErrors(textBox).FirstOrDefault(
                    item =>
                        item.RuleInError is ExceptionValidationRule ||
                        item.RuleInError?.ValidationStep == ValidationStep.ConvertedProposedValue);

                if (validationError == null)
                {
                    continue;
                }

                var bindingExpression = validationError.BindingInError as BindingExpression;
                if (bindingExpression == null)
                {
                    continue;
                }

                // Only the last path segment is kept, so "Definition.Width" yields "Width". Two
                // boxes bound to the same field add the name twice.
                var fieldName = bindingExpression.ParentBinding.Path.Path?.Split('.').LastOrDefault();
                if (string.IsNullOrWhiteSpace(fieldName))
                {
                    continue;
                }
                validationErrors.Add(fieldName);

            }
            return validationErrors;
        }

        public void SetFocusTo(object control)
        {
            var dependencyObject = control as DependencyObject;
            if (dependencyObject == null)
            {
                return;
            }

            var focusScope = FocusManager.GetFocusScope(dependencyObject);
            if (focusScope == null)
            {
                return;
            }

            // Get the current focused element.
            var oldFocusedElement = FocusManager.GetFocusedElement(focusScope);

            var frameworkElement = control as FrameworkElement;
            frameworkElement?.Focus();

            // Get the new focused element.
            var newFocusedElement = FocusManager.GetFocusedElement(focusScope);
        }

        /// <param name="focusScope"></param>
        /// <param name="fallbackScopeElement">Element that encapsulates the <paramref name="focusScope"/> parameter</param>
        public void RemoveFocusFromGrid(object focusScope, object fallbackScopeElement)
        {
            // The problem with this approach:
            // In one window we have two grids at the same level only one grid is enable. When focus scope is changed, the focus is set to the grid that is enabled.
            // In this method we can choose a parent element that is the first one holding FocusScope (the one that encapsulates the grid that has focus now).
            // Then we take the rest control from the children of the FocusScope and set focus on the first control that we can.

            var focusScopeWorkaround = focusScope as DependencyObject;
            if (focusScopeWorkaround == null)
            {
                return;
            }

            var parent = fallbackScopeElement as DependencyObject;
            if (parent == null)
            {
                return;
            }

            var currentFocusedElement = FocusManager.GetFocusedElement(focusScopeWorkaround) as DependencyObject;
            // Acts only when logical focus currently sits inside a GridControl.
            if (currentFocusedElement == null || currentFocusedElement.ParentOfType<GridControl>() == null)
            {
                return;
            }

            // Focusable controls are tried in visual-tree order, stopping at the first that
            // accepts keyboard focus. If none does, logical focus stays on the last candidate.
            foreach (var childrenOfType in parent.ChildrenOfType<Control>().Where(item => item.Focusable).OfType<IInputElement>().ToList())
            {
                FocusManager.SetFocusedElement(focusScopeWorkaround, childrenOfType);

                if (childrenOfType.Focus())
                {
                    break;
                }
            }

            FocusManager.GetFocusedElement(focusScopeWorkaround);
        }

        /// <summary>
        /// Cancel edition of controls in specified viewObject.
        /// </summary>
        /// <param name="viewObject"></param>
        public void CancelEdition(object viewObject, bool checkParentsVisibility = true)
        {
            var parent = viewObject as DependencyObject;
            if (parent == null)
            {
                return;
            }

            var childrenOfParent = DiscoverChildren(parent);

            foreach (var frameworkElement in childrenOfParent)
            {
                // Each element is handled separately, so an exception on one does not stop the
                // rest.
                try
                {
                    if (frameworkElement.Visibility != Visibility.Visible)
                    {
                        continue;
                    }

                    if (checkParentsVisibility)
                    {
                        // Visibility covers only the element itself, so collapsed or hidden
                        // ancestors are checked here.
                        if (frameworkElement.GetParents().OfType<UIElement>().Any(item => item.Visibility != Visibility.Visible))
                        {
                            continue;
                        }
                    }

                    var radGridView = frameworkElement as RadGridView;
                    if (radGridView != null)
                    {
                        // A grid with no row in edit mode has nothing to cancel.
                        if (radGridView.RowInEditMode == null)
                        {
                            continue;
                        }

                        radGridView.CancelEdit();
                        continue;
                    }

                    // Reverts when the element shows a validation error or its bound value is not
                    // committed. Elements without a BoundValueInfoBehavior are left as they are.
                    if (System.Windows.Controls.Validation.GetHasError(frameworkElement) || !BoundValueInfo.GetIsBoundValueCommitted(frameworkElement))
                    {
                        var revertToLastValueBehavior = System.Windows.Interactivity.Interaction.GetBehaviors(frameworkElement).OfType<BoundValueInfoBehavior>().FirstOrDefault();
                        revertToLastValueBehavior?.RevertToLastValue(null, false);
                    }
                }
// ReSharper disable EmptyGeneralCatchClause
                catch
// ReSharper restore EmptyGeneralCatchClause
                {
                    // Swallow silently.
                }
            }
        }

        /// <summary>
        /// Commits or cancels edition of controls in specified viewObject.
        /// </summary>
        public void CommitOrCancelEdition(object viewObject, bool checkParentsVisibility = true)
        {
            var parent = viewObject as DependencyObject;
            if (parent == null)
            {
                return;
            }

            var childrenOfParent = DiscoverChildren(parent);

            CommitOrCancelEdition(checkParentsVisibility, childrenOfParent);
        }

        public void CommitOrCancelEditionInApplication()
        {
            // Covers the whole main window and always checks ancestor visibility.
            var childrenOfParent = DiscoverChildren(Application.Current.MainWindow);

            CommitOrCancelEdition(true, childrenOfParent);
        }

        /// <summary>
        /// After clearing, the next cached commit has no previous text and falls back to the
        /// committed flag.
        /// </summary>
        public void ClearCache()
        {
            controlsValueCache.Clear();
        }

        public bool HasBindingValidationErrors(object viewObject)
        {
            var parent = viewObject as DependencyObject;
            if (parent == null)
            {
                return false;
            }

            var childrenOfParent = DiscoverChildren(parent);

            foreach (var frameworkElement in childrenOfParent)
            {
                var validationErrors = System.Windows.Controls.Validation.GetErrors(frameworkElement);

                // Stops at the first element with a binding error.
                if (validationErrors.Any(IsBindingError))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Text boxes nested in a grid, numeric up-down or spreadsheet are left out, because those
        /// owners are collected as wholes. Numeric and watermark boxes inside grids are left out
        /// too.
        /// </summary>
        private static List<FrameworkElement> DiscoverChildren(DependencyObject dependencyObject)
        {
            var childrenOfParent = new List<FrameworkElement>();

            childrenOfParent.AddRange(dependencyObject.ChildrenOfType<TextBox>().Where(item => item.ParentOfType<RadGridView>() == null
                                                                                               && item.ParentOfType<RadNumericUpDown>() == null
                                                                                               && item.ParentOfType<RadSpreadsheet>() == null));
            childrenOfParent.AddRange(dependencyObject.ChildrenOfType<RadNumericUpDown>().Where(item => item.ParentOfType<RadGridView>() == null));
            childrenOfParent.AddRange(dependencyObject.ChildrenOfType<RadWatermarkTextBox>().Where(item => item.ParentOfType<RadGridView>() == null));
            childrenOfParent.AddRange(dependencyObject.ChildrenOfType<RadGridView>());
            childrenOfParent.AddRange(dependencyObject.ChildrenOfType<RadComboBox>());
            childrenOfParent.AddRange(dependencyObject.ChildrenOfType<RadSpreadsheet>());

            return childrenOfParent;
        }

        /// <summary>
        /// An error counts as a binding error when conversion threw a FormatException or a rule
        /// failed at the ConvertedProposedValue step. Errors from rules at other steps are ignored.
        /// </summary>
        private bool IsBindingError(ValidationError validationError)
        {
            return (validationError.Exception is FormatException) || (validationError.RuleInError != null && (validationError.RuleInError.ValidationStep == ValidationStep.ConvertedProposedValue && true));
        }

        /// <summary>
        /// Returns true when the element is inside a RadGridView, even if no row was editing, or
        /// when a text box commit ran. Other controls are updated but always return false.
        /// </summary>
        private bool CommitEditionExt(FrameworkElement frameworkElement, bool useCache, bool checkValueCommited = false)
        {
            var radGridView = frameworkElement?.ParentOfType<RadGridView>();
            if (radGridView != null)
            {
                if (radGridView.RowInEditMode != null)
                {
                    radGridView.CommitEdit();
                }

                return true;
            }

            var textBox = frameworkElement as TextBox;
            if (textBox != null)
            {
                var commitControl = true;
                var hasChangedControl = false;

                if (useCache)
                {
                    string textValueCache;

                    // The cache is keyed by the element's hash code and holds the text seen on the
                    // previous call. A commit happens only if the text differs from that entry.
                    // For example, "2.0" then "2.0" gives no commit, while "2.0" then "3" commits.
                    // hasChangedControl means an entry existed, not that the text changed.
                    if (controlsValueCache.TryGetValue(frameworkElement.GetHashCode(), out textValueCache))
                    {
                        commitControl = !string.Equals(textValueCache, textBox.Text);
                        hasChangedControl = true;
                    }

                    // The entry is always overwritten with the current text, so the next call
                    // compares against this one.
                    controlsValueCache[frameworkElement.GetHashCode()] = textBox.Text;
                }

                // This is used when text did not change but user want to move the focus and validate information
                // so you can have a binding error (this is troublesome because old value cannot be recovered using BsetTextBox, 
                // because value committed does not change due to the conversion (used to have 2.0, but conversion from UnitValueTextBox
                // corrects this to 2.0 inches) then BoundValueInfo is no longer able to detect when to revert back to last value.

                var revertToLastValueBehavior = System.Windows.Interactivity.Interaction.GetBehaviors(textBox).OfType<BoundValueInfoBehavior>().FirstOrDefault();
                // With no cache entry, the committed flag decides. The commit runs only if the
                // bound value is not yet committed. With neither a behavior nor an entry,
                // commitControl stays true.
                if (revertToLastValueBehavior != null && !hasChangedControl)
                {
                    commitControl = !BoundValueInfo.GetIsBoundValueCommitted(textBox);
                }

                if (commitControl)
                {
                    var unitValueTextBox = textBox as UnitValueTextBox;
                    if (unitValueTextBox != null)
                    {
                        // A UnitValueTextBox always passes true, whatever checkValueCommited is.
                        BindingHelper.UpdateBindingSource(unitValueTextBox, true);
                    }
                    else
                    {
                        BindingHelper.UpdateBindingSource(textBox, checkValueCommited);
                    }
                }

                return commitControl;
            }

            if (frameworkElement != null)
            {
                BindingHelper.UpdateBindingSource(frameworkElement, checkValueCommited);
            }

            return false;
        }
        #endregion
    }
}
