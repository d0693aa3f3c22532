namespace CoreUtilities
{
    /// <summary>
    /// Base of the platform checks (AmdCpuCheck).
    /// </summary>
    internal abstract class PlatformCheckBase
    {
    }
}
