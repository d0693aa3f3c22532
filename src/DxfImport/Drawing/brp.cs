namespace gk
{
    /// <summary>
    /// A ray of a drawing.
    /// </summary>
    internal interface brp
    {
    }
}
