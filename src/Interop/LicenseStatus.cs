/*
 * Licensing states that ReportStatus sends for a product.
 */
namespace Interop
{
    internal enum LicenseStatus
    {
        Unlicensed,
        Trial,
        Licensed,
        Expired,
        Server
    }
}
