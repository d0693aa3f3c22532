using Superpower;
using Superpower.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Parsing
{
    internal static class TokenParserExtensions // In order to be able to expand parser functionalities
    {
        /// <summary>
        /// Validation extension which asserts the parsed value against the given condition
        /// 
        /// <param name="parser">Parser whose successful results are validated</param>
        /// <param name="validator">Condition the parsed value must satisfy</param>
        /// <param name="errorMessage">Message of the failure when the condition is not satisfied</param>
        /// <returns></returns>
        /// </summary>
        public static TokenListParser<T, TResult> Validate<T, TResult>(this TokenListParser<T, TResult> parser, Predicate<TResult> validator, string errorMessage)
        {
            // Arguments are checked when the parser is built, not when it runs.
            if (parser == null) throw new ArgumentNullException(nameof(parser));
            if (validator == null) throw new ArgumentNullException(nameof(validator));
            if (errorMessage == null) throw new ArgumentNullException(nameof(errorMessage));

            return input =>
            {
                var result = parser(input);
                // Only a successful parse is checked; a failed parse passes through with its own
                // error.
                if (result.HasValue && validator(result.Value) == false)
                {
                    // The error points at the first token of the input, where the parsed value
                    // began.
                    var position = input.First().Position; // The position of the error
                    // The remainder after the value is kept, so parsing does not restart at the
                    // same token.
                    return TokenListParserResult.Empty<T, TResult>(result.Remainder, position, errorMessage);
                }

                return result;
            };
        }
        /// <summary>
        /// Runs the parser repeatedly until the stop parser matches, and collects every value.
        /// </summary>
        public static TokenListParser<TKind, TResult[]> Until<TKind, TResult>(this TokenListParser<TKind, TResult> parser, TokenListParser<TKind, Unit> stop)
        {
            if (parser == null) throw new ArgumentNullException(nameof(parser));
            if (stop == null) throw new ArgumentNullException(nameof(stop));
            return input =>
            {
                // Starting with the beginning of the token list as there is no concept of current position in this lexer 
                var currentInput = input;
                var result = new List<TResult>(); // We need to capture every match by the provided parser

                // Empty input, or input with no values before the stop, gives an empty array as a
                // success.
                while (currentInput.Any()) // Since no matches are considered as a success
                {
                    //if the next element is the stop just stop i.e success
                    var stopResult = stop(currentInput);
                    // The stop is tried before the item parser, so a token both could match ends
                    // the loop.
                    if (stopResult.HasValue)
                    {
                        // The stop match is consumed: the remainder is after the stop.
                        return (TokenListParserResult.Value(result.ToArray(), input, stopResult.Remainder));
                    }

                    var parseResult = parser(currentInput);
                    if (parseResult.HasValue == false)
                    {
                        // One failed item fails the whole sequence, with that item's expectations.
                        return TokenListParserResult.Empty<TKind, TResult[]>(parseResult.Remainder, parseResult.Expectations);
                    }

                    // Make sure to return the parser result's remainder as the start of the next scan as we need to start where the parser ended
                    currentInput = parseResult.Remainder;
                    result.Add(parseResult.Value);
                }

                // Running out of input without a stop still counts as success.
                return TokenListParserResult.Value(result.ToArray(), input, currentInput);
            };
        }
    }
}
