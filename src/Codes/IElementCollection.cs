/*
 * Exposes color entries as a full read-only list, with separate entries for invalid elements and
 * hatching, plus a count.
 */
using System.Collections.Generic;

namespace Codes
{
    internal interface IElementCollection
    {
        IReadOnlyList<ColorEntry> Entries { get; }

        ColorEntry InvalidElement { get; }

        ColorEntry HatchColor { get; }

        int Count { get; }
    }
}
