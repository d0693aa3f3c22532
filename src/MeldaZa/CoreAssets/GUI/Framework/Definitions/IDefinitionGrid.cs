/*
 * Controls a definition grid: focus, selecting one or many rows with an optional row to scroll to,
 * cancelling edits, clearing selection, and a command that clears filters.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.GUI.DesktopControls;

namespace MeldaZa.CoreAssets.GUI.Framework.Definitions
{
	public interface IDefinitionGrid
	{
		void Focus();

		void SelectRow(IDefinitionGridRow row);

		void SelectRows(IEnumerable<IDefinitionGridRow> rowsToSelect);

		void SelectRows(IEnumerable<IDefinitionGridRow> rowsToSelect, IDefinitionGridRow rowToScrollViewFor);

		void CancelEdit();

		void ClearSelection();

		IDelegateCommand ClearFiltersCommand { get; }
	}
}
