/*
 * An option that is always enabled on creation and holds a table definition. A null table throws
 * ArgumentNullException, while id, parent and title are passed to the base class unchecked.
 */
using System;

using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;

namespace ReportGeneration;

internal sealed class DynamicItemOption<T> : IdentifiedOption
{
	private readonly TableDefinition<T> _dynamicItemsTable;

	public DynamicItemOption(TableDefinition<T> dynamicItemsTable, string id, Option parent, string title = null) : base(parent, id, title)
	{
		this.IsEnabled = true;
		_dynamicItemsTable = dynamicItemsTable ?? throw new ArgumentNullException(nameof(dynamicItemsTable));
	}

	public TableDefinition<T> DynamicItemsTable
	{
		get
		{
			return _dynamicItemsTable;
		}
	}
}
