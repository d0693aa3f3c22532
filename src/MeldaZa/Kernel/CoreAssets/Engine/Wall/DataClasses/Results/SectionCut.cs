namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results
{
    /// <summary>
    /// Which side of a node row a section is cut.
    /// </summary>
    [System.Serializable]
    public enum SectionCut
    {
        /// <summary>
        /// Section at Below the Node With Index's Row
        /// </summary>
        BelowRow,
        /// <summary>
        /// Section at Above the Node With Index's Row
        /// </summary>
        AboveRow
    }
}
