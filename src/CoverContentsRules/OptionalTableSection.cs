/*
 * Writes one optional report section, gated by a report option: a header, then, if a table factory
 * yields a table, the affected items, the table itself and its additional items.
 */
using Aspose.Words;
using MeshLoading;
using ReportHelpers;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CoverContentsRules
{
	internal sealed class OptionalTableSection : ReportSectionBase
	{
		private readonly Option option;
		private readonly StyleIdentifier style;
		private readonly string headerContent;
		private readonly Func<WallTableBase> tableFactory;

		public OptionalTableSection(ReportContext context, Option option, StyleIdentifier style, string headerContent, Func<WallTableBase> tableFactory = null)
			: base(context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));
			this.option = option ?? throw new ArgumentNullException(nameof(option));
			this.headerContent = headerContent ?? throw new ArgumentNullException(nameof(headerContent));
			this.tableFactory = tableFactory;
			this.style = style;
		}

		public override void WriteSection()
		{
			if (!option.AnyIncluded())
				return;

			// With no factory, or a factory that returns null, the section is only the header.
			WallTableBase table = tableFactory?.Invoke();
			if (table == null)
			{
				Renderer.Write(headerContent, style, bookmarkName: option.BookmarkName);
				return;
			}

			// A null layout skips the row-count and visibility checks. A non-null layout with no
			// rows, or a hidden table, drops the whole section, header included.
			RowOperationResult layout = GetLayoutFor(table);
			if (layout != null && (layout.NumOfRows <= 0 || !table.IsVisible()))
				return;

			Renderer.Write(headerContent, style, bookmarkName: option.BookmarkName);

			// Affected items are written before the table with the flag false, and additional
			// items after it with the flag true.
			List<string> affectedItems = table.GetAffectedItems().ToList();
			if (affectedItems.Any())
				AddItemsWithOption(affectedItems, false, option);

			AddWithOption(table, option);
			if (layout != null)
				ApplyLayout(table, layout);

			IEnumerable<string> additionalItems = table.GetAdditionalItems();
			AddItemsWithOption(additionalItems, true, option);
		}
	}
}
