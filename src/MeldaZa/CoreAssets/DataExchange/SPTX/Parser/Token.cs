/*
 * Lists the token kinds the SPTX parser distinguishes, with None as the zero value.
 */
namespace MeldaZa.CoreAssets.DataExchange.SPTX.Parser
{
    public enum Token
    {
        None,

        NewLine,

        Block,

        Table,

        End,

        Symbol,

        Integer,

        Double,

        String,

        Boolean,

        EmptyValue,

        Comment,
    }
}
