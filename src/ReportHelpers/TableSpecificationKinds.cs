namespace ReportHelpers
{
    // The kinds a TableSpecification names a table by. No caller reads or sets a particular
    // value, so the kinds declare none.

    /// <summary>The result a table shows.</summary>
    internal enum TableResultType
    {
    }

    /// <summary>The kind of table.</summary>
    internal enum TableKind
    {
    }
}
