namespace MeldaZa.CoreAssets.Logger
{
    /// <summary>
    /// Has no members.
    /// </summary>
    public static class Ignore
    {
    }
}
