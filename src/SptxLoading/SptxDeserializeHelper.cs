using Sptx.Documents;
using MeldaZa.CoreAssets.DataExchange.SPTX.Serializer;

namespace SptxLoading
{
    /// <summary>
    /// Helper class which help in changing SPTX text into a well formatted string in the Sptx format
    /// </summary>
    internal static class SptxText
    {
        /// <summary>
        /// Round-trips text through the parser and emitter, so the output is the emitter's
        /// formatting of the parsed tree.
        /// </summary>
        public static string ToSptxText(string text, SerializerSettings options = null)
        {
            Validation.SptxReader lexer = new Validation.SptxReader();
            SptxEmitter emitter = new SptxEmitter();
            
            SptxDocument parseTree = lexer.Parse(text);
            // A null options argument is passed straight to the emitter.
            return emitter.Emit(parseTree, options);
        }
    }

    /// <summary>
    /// Helper class which help in changing C# object into a string in format which used by Sptx format
    /// </summary>
    internal static class SptxSerializerHelper
    {
        /// <summary>
        /// Builds a parse tree from the object under rootName, then emits it as text;
        /// checkForUnknownNodes is handed to the serializer.
        /// </summary>
        public static string SerializeToSptx<T>(T act, string rootName, SerializerSettings options = null, bool checkForUnknownNodes = true) where T : class
        {
            SptxSerializer serializer = new SptxSerializer(checkForUnknownNodes);
            SptxEmitter emitter = new SptxEmitter();

            var parseTree = serializer.Serialize<T>(act, rootName);
            return emitter.Emit(parseTree, options);
        }

    }




}
