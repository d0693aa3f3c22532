/*
 * Builds Comment values that carry FilePosition.Empty. It makes plain text, a "Valid values:" list
 * taken from a type through TypeHelper.GetValidValues or from given strings quoted through
 * StringHelpers.Quote, and a copy of a comment prefixed with a padded column name.
 */
using System;
using System.Linq;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using Validation;

namespace Helpers
{
    internal static class CommentFactory
    {
        public static Comment CreateComment(string text) =>
            new Comment(text, FilePosition.Empty);

        public static Comment CreateValidValuesComment(Type type)
        {
            var values = TypeHelper.GetValidValues(type);
            string valuesList = string.Join(", ", values);
            return new Comment($"Valid values: {valuesList}", FilePosition.Empty);
        }
        
        public static Comment CreateValidValuesComment(params string[] values)
        {
            var formattedValues = values.Select(StringHelpers.Quote);
            string valuesList = string.Join(", ", formattedValues);
            return new Comment($"Valid values: {valuesList}", FilePosition.Empty);
        }

        /// <summary>
        /// PadRight only pads the quoted name up to nameLength and never cuts a longer one. The
        /// original comment's Position is kept.
        /// </summary>
        public static Comment WithPaddedColumn(this Comment comment, string text, int nameLength) => 
            new Comment($"{StringHelpers.Quote(text).PadRight(nameLength)} - {comment.Content}", comment.Position);
    }
}
