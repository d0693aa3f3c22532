namespace MeldaZa.CoreAssets.Licensing
{
    /// <summary>
    /// Kind of licence held. The default value means no licence type is set.
    /// </summary>
    public enum LicenseType
    {
        None,
        LicenseTrial,
        LicenseCommuter,
        LicenseBorrow,
        LicenseNetwork,
        LicenseOffline
    }
}
