using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using Telerik.Windows.Controls;

namespace MeldaZa.CoreAssets.GUI.Framework.IO
{
    public sealed partial class MouseAndKeyboardService
    {
        /// <summary>
        /// Pushes the pending edits of the shown input controls in viewObject to their sources.
        /// </summary>
        public void CommitEdition(object viewObject, bool checkParentsVisibility = true)
        {
            var parent = viewObject as DependencyObject;
            if (parent == null)
            {
                return;
            }

            foreach (var frameworkElement in DiscoverChildren(parent).Where(item => IsShown(item, parent, checkParentsVisibility, false)))
            {
                if (frameworkElement is RadGridView radGridView)
                {
                    if (radGridView.RowInEditMode != null)
                    {
                        radGridView.CommitEdit();
                    }

                    continue;
                }

                CommitEditionExt(frameworkElement, useCache: false);
            }
        }

        /// <summary>
        /// Commits the pending edits first (unless told not to), then reports whether a shown
        /// control under parent holds a validation error (only binding errors when asked).
        /// </summary>
        public bool HasErrors(DependencyObject parent, bool checkParentsVisibility, bool excludeRootFromVisibilityCheck = false, bool onlyBindingErrors = false, bool commitEditionBeforeCheck = true)
        {
            if (parent == null)
            {
                return false;
            }

            if (commitEditionBeforeCheck)
            {
                CommitEdition(parent, checkParentsVisibility);
            }

            return DiscoverChildren(parent)
                .Where(item => IsShown(item, parent, checkParentsVisibility, excludeRootFromVisibilityCheck))
                .Any(item => onlyBindingErrors
                    ? System.Windows.Controls.Validation.GetErrors(item).Any(IsBindingError)
                    : System.Windows.Controls.Validation.GetHasError(item));
        }

        /// <summary>
        /// Each shown control keeps its edit when the edit is valid; an edit that leaves an error
        /// is dropped (a grid row edit is cancelled, a text box shows its source's value again).
        /// </summary>
        private void CommitOrCancelEdition(bool checkParentsVisibility, List<FrameworkElement> childrenOfParent)
        {
            foreach (var frameworkElement in childrenOfParent.Where(item => IsShown(item, null, checkParentsVisibility, false)))
            {
                if (frameworkElement is RadGridView radGridView)
                {
                    if (radGridView.RowInEditMode != null && !radGridView.CommitEdit())
                    {
                        radGridView.CancelEdit();
                    }

                    continue;
                }

                CommitEditionExt(frameworkElement, useCache: false);
                if (System.Windows.Controls.Validation.GetHasError(frameworkElement))
                {
                    System.Windows.Interactivity.Interaction.GetBehaviors(frameworkElement).OfType<BoundValueInfoBehavior>().FirstOrDefault()?.RevertToLastValue(null, false);
                }
            }
        }

        /// <summary>
        /// The element must be visible; with checkParentsVisibility its ancestors too (up to, not
        /// including, root when excludeRoot is set).
        /// </summary>
        private static bool IsShown(FrameworkElement frameworkElement, DependencyObject root, bool checkParentsVisibility, bool excludeRoot)
        {
            if (frameworkElement.Visibility != Visibility.Visible)
            {
                return false;
            }

            if (!checkParentsVisibility)
            {
                return true;
            }

            IEnumerable<DependencyObject> parents = frameworkElement.GetParents();
            if (excludeRoot && root != null)
            {
                parents = parents.TakeWhile(item => !ReferenceEquals(item, root));
            }

            return parents.OfType<UIElement>().All(item => item.Visibility == Visibility.Visible);
        }
    }
}
