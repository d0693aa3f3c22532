namespace MeldaZa.CoreAssets.DataExchange.ExternFormat
{
    /// <summary>
    /// The unit of a drawing: the value of its $INSUNITS header variable.
    /// </summary>
    public enum ExternDrawingUnit
    {
    }
}
