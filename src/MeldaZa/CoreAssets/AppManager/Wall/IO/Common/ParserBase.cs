namespace fi
{
    /// <summary>
    /// Base of the keyword text parsers.
    /// </summary>
    public abstract class ParserBase
    {
    }
}
