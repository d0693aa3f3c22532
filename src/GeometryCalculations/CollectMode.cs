/// <summary>
/// How snap candidates are collected: Strict stops at the first point found, Populate keeps
/// looking for a closer one.
/// </summary>
public enum CollectMode
{
    Strict,
    Populate
}
