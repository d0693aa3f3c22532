namespace DocumentNavigation
{
    public enum ReportVariant
    {
        /// <summary>
        /// Valid is 0, so an uninitialised ReportVariant reads as Valid.
        /// </summary>
        Valid = 0,
        Invalid = 1,
        /// <summary>The report explorer's tree, with the screenshots node.</summary>
        Model = 2,
        /// <summary>The visibility tree of the design report options.</summary>
        Design = 3,
        /// <summary>The results explorer's tree.</summary>
        Results = 4,
    }
}
