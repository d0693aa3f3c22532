namespace MeldaZa.CoreAssets.Licensing.Internals
{
    /// <summary>
    /// Result codes of the licensing library calls. Zero is success.
    /// </summary>
    public enum LicensingCode
    {
        LS_SUCCESS = 0,
        LS_NO_SUCCESS,
        VLS_RESOURCE_LOCK_FAILURE
    }
}
