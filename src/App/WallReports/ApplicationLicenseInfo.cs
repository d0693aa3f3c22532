namespace App.WallReports;

/// <summary>
/// Licence details printed in the reports, filled from the licence the program runs under.
/// </summary>
public sealed class ApplicationLicenseInfo
{
    public string? LicensedTo { get; set; }

    public string? LockingCode { get; set; }

    public string? LicenseId { get; set; }

    public bool IsTrial { get; set; }
}
