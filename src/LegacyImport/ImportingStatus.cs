namespace LegacyImport;

/// <summary>
/// State of the legacy import dialog.
/// </summary>
internal enum ImportingStatus
{
    Idle,
    Importing,
    Completed,
    Failed
}
