namespace GridSizing;

/// <summary>
/// A view whose grid columns are sized to the view.
/// </summary>
internal interface IColumnSizing
{
}
