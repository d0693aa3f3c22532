/*
 * Turns SPTX text or streams into parse trees and, through a Deserializer, into typed objects
 * built from a named root block. Every entry point shares one guard: a ParseException passes
 * through unchanged, and any other exception becomes a ParseException with the original message as
 * inner exception. Stream methods read the whole stream as text and then take the text path.
 */
using System.IO;
using System;
using System.Text;
using MeldaZa.CoreAssets.DataExchange.SPTX.Serializer;
using Helpers;
using Sptx.Documents;

namespace SptxLoading
{
    /// <summary>
    /// Helper class which help in changing from string containing SPTX format into a type containing a C# representation of the SPTX
    /// </summary>
    internal static class SptxReader
    {
        /// <summary>
        /// Also hands back the raw text read from the stream, so callers can keep it beside the
        /// tree.
        /// </summary>
        public static SptxDocument ParseStream(Stream stream, out string text)
        {
            try
            {
                StreamExtensions.ThrowIfNull(stream);
                // Reads UTF-8 unless a byte-order mark selects another encoding; the final true
                // leaves the caller's stream open after the reader is disposed.
                using (var sr = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
                {
                    text = sr.ReadToEnd();
                    return ParseText(text);
                }
            }
            catch(ParseException)
            {
                // A bare throw keeps the original stack and the collected Errors list.
                throw;
            }
            catch(Exception ex)
            {
                throw new ParseException(ex.Message, ex);
            }
        }

        public static SptxDocument ParseText(string text)
        {
            try
            {
                var lexer = new Validation.SptxReader();
                return lexer.Parse(text);
            }
            catch (ParseException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ParseException(ex.Message, ex);
            }
        }

        public static T DeserializeNode<T>(SptxDocument parseTree, string rootBlockName, bool checkForUnknownNodes) where T : class, new()
        {
            try
            {
                var deserializationProvider = new Deserializer();
                // Unlike DeserializeText, the caller chooses whether unknown nodes raise errors;
                // the document's Root is what gets deserialized.
                return deserializationProvider.DeserializeRoot<T>(parseTree.Root, new RootBlockOptions(rootBlockName, checkForUnknownNodes));

            }
            catch (ParseException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ParseException(ex.Message, ex);
            }
        }

        public static T DeserializeText<T>(string text, string rootBlockName) where T : class, new()
        {
            try
            {
                var lexer = new Validation.SptxReader();
                var parseTree = lexer.Parse(text);
                var deserializationProvider = new Deserializer();
                // Relies on the RootBlockOptions default, so unknown nodes are checked here.
                return deserializationProvider.DeserializeRoot<T>(parseTree.Root, new RootBlockOptions(rootBlockName));

            }
            catch (ParseException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ParseException(ex.Message, ex);
            }
        }

        public static T DeserializeStream<T>(Stream stream, string rootBlockName) where T : class, new()
        {
            try
            {
                StreamExtensions.ThrowIfNull(stream);
                using (var sr = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
                {
                    string text = sr.ReadToEnd();
                    // DeserializeText already converts failures, so its ParseException reaches the
                    // catch below and is rethrown unchanged.
                    return DeserializeText<T>(text, rootBlockName);
                }

            }
            catch (ParseException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ParseException(ex.Message, ex);
            }
        }
    }
}
