/*
 * Turns an SPTX document model back into text. Emit writes the comments before the root, the root
 * block, then the comments after it, all into one StringBuilder. EmitBlock recurses through a
 * block's children in stored order, sending properties to EmitProperty, tables to EmitTable and
 * comments to EmitComment, each one indent level deeper than its parent. Within a block, property
 * lines share name and value widths computed once. Table rows go through TableContentFormatter,
 * and the settings choose static or dynamic data types and blank-line spacing for each table.
 */
using System.Linq;
using System.Text;
using Helpers;
using Sptx.Documents;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values;
using MeldaZa.CoreAssets.DataExchange.SPTX.Serializer.Utilities;
using Validation;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Serializer
{
    /// <summary>
    /// "Converts" SPTX Model to a string, in a well defined format, with consistent and
    /// correct space padding.
    /// </summary>
    internal sealed class SptxEmitter
    {
        private const int IndentSize = 4; // number of spaces in one indent in SPTX

        /// <summary>
        /// Placed between a padded property name and its value, giving two spaces.
        /// </summary>
        private static readonly string Separator = TextFormatting2.MakeSpaces(2);

        /// <summary>
        /// The number of spaces placed before a trailing comment on BLOCK, TABLE, END and property
        /// lines.
        /// </summary>
        private const int ValueSpacing = 2;

        /// <summary>
        /// Converts SPTX object to a string, by emitting the data according to the rules of
        /// formatting SPTX files
        /// </summary>
        public string Emit(SptxDocument document, SerializerSettings settings = null)
        {
            // A null argument falls back to the default settings, so callers may omit them.
            if (settings == null)
            {
                settings = SerializerSettings.Default;
            }

            var output = new StringBuilder();
            
            // Comments outside the root are written at level 0, with no indent.
            document.CommentsBeforeRoot.ForEach(x => EmitComment(output, x, 0));

            EmitBlock(output, document.Root, 0, settings);

            document.CommentsAfterRoot.ForEach(x => EmitComment(output, x, 0));

            return output.ToString();
        }

        /// <summary>
        /// Appends a BLOCK with its properties, tables, inner blocks and comments.
        /// This method is recursive.
        /// </summary>
        private static void EmitBlock(StringBuilder output, Block2 block, int level, SerializerSettings settings)
        {
            var indent = TextFormatting2.GetSpacing(level, IndentSize);
            var spacing = TextFormatting2.MakeSpaces(ValueSpacing);
            var commentAtBegin = TextFormatting2.CommentLine(block.CommentAtBegin, spacing);
            var commentAtEnd = TextFormatting2.CommentLine(block.CommentAtEnd, spacing);

            output.AppendLine($"{indent}BLOCK {TextFormatting2.GetIdentifierText(block.Name)}{commentAtBegin}");

            // Finds the widest property name in this block, or 0 when the block has none. Names
            // `A` and `Length` give 6, so `A` is padded to six characters. The width is shared by
            // every property line, even when tables or blocks sit between them.
            var maxNameLength = block.Properties
                .Select(x => TextFormatting2.GetIdentifierText(x.Name).Length)
                .OrderByDescending(x => x)
                .FirstOrDefault();

            // Finds the widest displayed value in the same way, so trailing comments on property
            // lines line up.
            var maxValueLength = block.Properties
                .Select(x => TextFormatting2.ToDisplayText(x.Value).Length)
                .OrderByDescending(x => x)
                .FirstOrDefault();

            foreach (var child in block.Children)
            {
                if (child is MeldaZa.CoreAssets.DataExchange.SPTX.Model.Property property)
                {
                    EmitProperty(output, property, level + 1, maxNameLength, maxValueLength);
                }
                else if (child is Table2 table)
                {
                    EmitTable(output, table, level + 1, settings);
                }
                else if (child is Block2 innerBlock)
                {
                    var isFirstChild = block.Children.IndexOf(child) == 0;
                    // A child is top level when this block is the root. The root's inner blocks
                    // after its first child are therefore preceded by a blank line.
                    var isTopLevel = (level + 1) == 1;

                    if (!isFirstChild && isTopLevel)
                    {
                        output.AppendLine();
                    }

                    EmitBlock(output, innerBlock, level + 1, settings);
                }
                else if (child is MeldaZa.CoreAssets.DataExchange.SPTX.Model.Comment comment &&
                         !ReferenceEquals(comment, block.CommentAtBegin) &&
                         !ReferenceEquals(comment, block.CommentAtEnd))
                {
                    EmitComment(output, comment, level + 1);
                }
            }

            // Only the root block gets a blank line before its closing END.
            if (level == 0)
            {
                output.AppendLine();
            }

            output.AppendLine($"{indent}END{commentAtEnd}");
        }

        /// <summary>
        /// Appends each PROPERTY line to the given <see cref="StringBuilder" /> object.
        /// </summary>
        private static void EmitProperty(
            StringBuilder output,
            MeldaZa.CoreAssets.DataExchange.SPTX.Model.Property property,
            int level,
            int nameWidth,
            int valueWidth)
        {
            var indent = TextFormatting2.GetSpacing(level, IndentSize);
            var name = TextFormatting2.GetIdentifierText(property.Name).PadRight(nameWidth);
            var value = TextFormatting2.ToDisplayText(property.Value).PadRight(valueWidth);
            var comment = property.Children.OfType<MeldaZa.CoreAssets.DataExchange.SPTX.Model.Comment>().FirstOrDefault();
            var spacing = TextFormatting2.MakeSpaces(ValueSpacing);
            var commentText = TextFormatting2.CommentLine(comment, spacing);
            // TrimEnd removes the padding left when a property has no comment, so no line ends in
            // spaces.
            var line = $"{indent}{name}{Separator}{value}{commentText}".TrimEnd();
            
            output.AppendLine(line);
        }

        /// <summary>
        /// Appends each part of a TABLE to the given <see cref="StringBuilder" /> object.
        /// </summary>
        private static void EmitTable(StringBuilder output, Table2 table, int level, SerializerSettings settings)
        {
            var indent = TextFormatting2.GetSpacing(level, IndentSize);
            var rowIndent = TextFormatting2.GetSpacing(level + 1, IndentSize);

            var hasHeader = table.TryGetHeader(out _);
            var tableRows = table.GetRows();
            // Rows are written only when the table has both a header and rows. Otherwise only the
            // TABLE and END lines appear.
            var hasContent = hasHeader && tableRows.Any();
            
            var spacing = TextFormatting2.MakeSpaces(ValueSpacing);
            var commentAtBegin = TextFormatting2.CommentLine(table.CommentAtBegin, spacing);
            var commentAtEnd = TextFormatting2.CommentLine(table.CommentAtEnd, spacing);
            
            output.AppendLine($"{indent}TABLE {TextFormatting2.GetIdentifierText(table.Name)}{commentAtBegin}");

            if (hasContent)
            {
                // Tables named in TablesWithDynamicDataTypes, compared without case, are formatted
                // with hasStaticDataTypes set to false.
                var hasStaticDataTypes = !settings.TablesWithDynamicDataTypes.Any(x => StringHelpers.EqualsIgnoreCase(table.Name.Name, x));
                var formatter = new TableContentFormatter(table, ValueSpacing, rowIndent, hasStaticDataTypes);
                // Every child except the two boundary comments goes through the formatter as one
                // output line.
                var rows = table.Children
                    .Where(x => !ReferenceEquals(x, table.CommentAtBegin) && !ReferenceEquals(x, table.CommentAtEnd))
                    .ToList();
                // With no matching rule, FirstOrDefault gives a default pair with a null key. That
                // is why the key is compared with the table name again before each use.
                var spacingRule = settings.TableLineSpacingRulesSet.FirstOrDefault(x => StringHelpers.EqualsIgnoreCase(x.Key, table.Name.Name));
                var lineNumber = 0;

                if (StringHelpers.EqualsIgnoreCase(spacingRule.Key, table.Name.Name))
                {
                    lineNumber = spacingRule.Value.Start;
                }

                foreach (var row in rows)
                {
                    var line = formatter.Format(row);
                    output.AppendLine(line);

                    lineNumber++;

                    if (StringHelpers.EqualsIgnoreCase(spacingRule.Key, table.Name.Name) && ((lineNumber % spacingRule.Value.AfterLine == 0) && lineNumber > 0) && lineNumber < rows.Count + spacingRule.Value.Start)
                    {
                        output.AppendLine("");
                    }
                }
            }

            output.AppendLine($"{indent}END{commentAtEnd}");
        }

        /// <summary>
        /// Appends the <see cref="MeldaZa.CoreAssets.DataExchange.SPTX.Model.Comment" /> to the given <see
        /// cref="StringBuilder" /> (if the comment is not null)
        /// </summary>
        private static void EmitComment(StringBuilder output, MeldaZa.CoreAssets.DataExchange.SPTX.Model.Comment comment, int level)
        {
            // Absent comments produce no output at all, not even an empty line.
            if (comment == null)
            {
                return;
            }

            var indent = TextFormatting2.GetSpacing(level, IndentSize);
            // The indent is passed as the prefix, so a nested comment lines up with the sibling
            // lines at its level.
            var line = TextFormatting2.CommentLine(comment, indent);

            output.AppendLine(line);
        }
    }
}
