namespace MeldaZa.CoreAssets.GUI.Framework.Tools
{
    public static class ApplicationInfoProviderExtensions
    {
        /// <summary>
        /// The application itself as the source of an operation, for error reports.
        /// </summary>
        public static OperationSourceInfo AppInfo(this IApplicationInfoProvider applicationInfo)
        {
            return new OperationSourceInfo(applicationInfo.ApplicationName);
        }
    }
}
