/*
 * Checks that a string translated with true as its second argument ends so that the next
 * translated, formatted string follows it directly as one text, as the expected sentence pair
 * shows.
 */
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using Xunit;

namespace Wall.Tests
{
    public class LocalizerTests
    {
        [Fact]
        public void EndSentenceJoinsTheNextSentence()
        {
            Assert.Equal("Cannot add more viewports. The maximal number of viewports is 4",
                StringExtensions.Translate(Strings.StringCannotAddMoreViewports, true)
                + StringExtensions.Translate(StringExtensions.FormatWith(Strings.StringTheMaximalNumberOfViewportsIsX, 4)));
        }
    }
}
