/*
 * Holds the data types for mapping document bookmarks to headers. BookmarkMap keeps ScreenshotItem
 * entries in the order they are added and exposes them read-only. ScreenshotItem stores a bookmark
 * name, a header, an optional display header and a style. LabeledSvg pairs an SVG document with a
 * label.
 */
using System;
using System.Collections.Generic;
using Aspose.Words;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using Svg;

namespace ReportOutput
{
    internal sealed class LabeledSvg
    {
        public SvgDocument SvgContent { get; set; }
        public string Label { get; set; }
    }

    public sealed class BookmarkMap
    {
        /// <summary>
        /// A read-only view over the same list, so entries added later through AddEntry show up
        /// here.
        /// </summary>
        public IReadOnlyList<ScreenshotItem> Map => _map;

        private readonly List<ScreenshotItem> _map = new List<ScreenshotItem>();

        /// <summary>
        /// Adds a mapping to the list of header maps.
        /// </summary>
        /// <param name="bookmark">The name of the mapped bookmark</param>
        /// <param name="header">The header to identify the entry by</param>
        /// <param name="style">Specifies the document style.</param>
        public void AddEntry(string bookmark
            , string header
            , StyleIdentifier style
            , string displayHeader = null)
        {
            // The display header is passed third to match the constructor's order; a null bookmark
            // or header throws there.
            _map.Add(new ScreenshotItem(bookmark
                , header
                , displayHeader
                , style));
        }

        public void AddEntry(ScreenshotItem item)
        {
            // Duplicate items are accepted; only null is rejected.
            if (item == null) throw new ArgumentNullException(nameof(item));

            _map.Add(item);
        }
    }

    public sealed class ScreenshotItem
    {
        public ScreenshotItem(string bookmark
            , string header
            , string displayHeader
            , StyleIdentifier style)
        {
            // Only bookmark and header are required; displayHeader may stay null.
            if (bookmark == null) throw new ArgumentNullException(nameof(bookmark));
            if (header == null) throw new ArgumentNullException(nameof(header));

            Bookmark = bookmark;
            Header = header;
            DisplayHeader = displayHeader;
            Style = style;
        }

        /// <summary>
        /// The name of the mapped bookmark.
        /// </summary>
        public string Bookmark { get; private set; }

        public string Header { get; private set; }

        public string DisplayHeader { get; private set; }

        public StyleIdentifier Style { get; private set; }

        /// <summary>
        /// This is the only property that can be changed after construction; it starts as false.
        /// </summary>
        public bool IsScreenshoot { get; set; } = false;
    }
}
