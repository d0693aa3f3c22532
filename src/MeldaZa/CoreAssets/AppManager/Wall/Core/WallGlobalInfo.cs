namespace MeldaZa.CoreAssets.AppManager.Wall.Core
{
    /// <summary>
    /// Product names and fixed limits shared by the GUI, the command line and the reports.
    /// </summary>
    public static class WallGlobalInfo
    {
        public const string ShortName = "bridaTix";

        public const string LongName = "MELDAZA bridaTix";

        public const string Copyright = "Copyright (C) MELDAZA. All rights reserved.";

        public const int MaxNumberOfLoadCombinations = 255;

        /// <summary>
        /// The year printed in the report header.
        /// </summary>
        public static int ReportHeaderDate => System.DateTime.Today.Year;
    }
}
