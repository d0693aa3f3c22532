namespace ReportHelpers
{
    /// <summary>
    /// The kind of mesh item a row range refers to.
    /// </summary>
    public enum AffectedItemType
    {
        Nothing,
        Node,
        Element,
        Stiffener
    }
}
