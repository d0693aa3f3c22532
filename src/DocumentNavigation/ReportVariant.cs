namespace DocumentNavigation
{
    public enum ReportVariant
    {
        /// <summary>
        /// Valid is 0, so an uninitialised ReportVariant reads as Valid.
        /// </summary>
        Valid = 0,
        Invalid = 1,
    }
}
