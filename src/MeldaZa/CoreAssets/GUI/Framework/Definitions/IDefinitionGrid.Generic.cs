/*
 * Typed definition grid exposing its rows; covariant in the row type.
 */
using System.Collections.Generic;

namespace MeldaZa.CoreAssets.GUI.Framework.Definitions;

public interface IDefinitionGrid<out TRow> : IDefinitionGrid
{
	IEnumerable<TRow> Rows { get; }
}
