namespace MeldaZa.CoreAssets.AppManager.Wall.IO.Common
{
    /// <summary>
    /// Kinds of the tokens <c>WallTokenizer</c> makes from the text files (grid, loads, load
    /// combinations). The tokenizer emits NewLine, String, KeyWord, Integer and Decimal; the
    /// parsers ask for some of them under other names, which are the same kinds: None is the end
    /// of a line, QuotedString, Text and Label are strings, Keyword is a keyword and Number a
    /// decimal number.
    /// </summary>
    public enum TokenKind
    {
        NewLine,
        None = NewLine,
        String,
        QuotedString = String,
        Text = String,
        Label = String,
        KeyWord,
        Keyword = KeyWord,
        Integer,
        Decimal,
        Number = Decimal
    }
}
