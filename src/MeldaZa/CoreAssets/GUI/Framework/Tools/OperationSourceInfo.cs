namespace MeldaZa.CoreAssets.GUI.Framework.Tools
{
    /// <summary>
    /// Names the operation (and the file, if any) a reported message or error comes from.
    /// </summary>
    public sealed class OperationSourceInfo
    {
        public OperationSourceInfo(string callerInfo)
            : this(callerInfo, null)
        {
        }

        public OperationSourceInfo(string callerInfo, string filePath)
        {
            CallerInfo = callerInfo;
            FilePath = filePath;
        }

        /// <summary>
        /// Gets the name of the operation.
        /// </summary>
        public string CallerInfo { get; }

        /// <summary>
        /// Gets the path of the file the operation worked on, or null.
        /// </summary>
        public string FilePath { get; set; }

        public static implicit operator OperationSourceInfo(string callerInfo)
        {
            return new OperationSourceInfo(callerInfo);
        }

        public override string ToString()
        {
            return CallerInfo;
        }
    }
}
