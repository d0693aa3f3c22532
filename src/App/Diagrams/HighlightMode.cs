namespace App.Diagrams;

/// <summary>
/// How an object is highlighted while it is drawn over the model (hovered, selected, previewed,
/// valid or invalid while edited).
/// </summary>
internal enum HighlightMode
{
    None,
    Hover,
    Hovered,
    Highlighted,
    Selected,
    Preview,
    New,
    Valid,
    Invalid,
    Error,
    Support,
    ExtentOutline
}
