/*
 * Keyboard, focus and edit-commit helper for WPF views. It queries key state, moves focus, and
 * commits or cancels pending edits in a view or across the application. It also reads or clears
 * binding validation errors.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace MeldaZa.CoreAssets.GUI.Framework.IO;

public interface IMouseAndKeyboardService
{
	bool IsKeyDown(Key key);

	void CommitEditionOfFocusedInputElement();

	void SetFocusTo(object control);

	void RemoveFocusFromGrid(object focusScope, object fallbackScopeElement);

	bool IsAnyModifierKeyPressed();

	bool CommitEditionOfFocusedInputElementExt(bool checkValueCommited = false);

	bool IsFocusedElementInError();

	void CommitOrCancelEdition(object dependencyObject, bool checkParentsVisibility = true);

	void ClearCache();

	void CancelEdition(object viewObject, bool checkParentsVisibility = true);

	void CommitEdition(object viewObject, bool checkParentsVisibility = true);

	void CommitOrCancelEditionInApplication();

	/// <summary>
	/// Only parent visibility must be given; by default the root is included in the visibility
	/// check, all error kinds count, and pending edits are committed first.
	/// </summary>
	bool HasErrors(
		DependencyObject parent,
		bool checkParentsVisibility,
		bool excludeRootFromVisibilityCheck = false,
		bool onlyBindingErrors = false,
		bool commitEditionBeforeCheck = true);

	bool HasBindingValidationErrors(object viewObject);

	void ClearBindingValidationErrors(object view);

	IList<string> GetBindingValidationErrors(object view);
}
