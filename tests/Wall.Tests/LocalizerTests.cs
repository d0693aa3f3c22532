using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using Xunit;

namespace Wall.Tests
{
    public class LocalizerTests
    {
        [Fact]
        public void StringsMemberLocalizesToItsText()
        {
            Assert.Equal("Input file does not exist", Strings.StringInputFileDoesNotExist.Localize());
            Assert.Equal("Attempting to add 3 more load cases but only 2 more are allowed",
                Strings.StringAttemptingToAdd0MoreLoadCasesButOnly1MoreAreAllowed.FormatWith(3, 2));
        }

        [Fact]
        public void EndSentenceJoinsTheNextSentence()
        {
            Assert.Equal("Cannot add more viewports. The maximal number of viewports is 4",
                StringExtensions.Translate(Strings.StringCannotAddMoreViewports, true)
                + StringExtensions.Translate(StringExtensions.FormatWith(Strings.StringTheMaximalNumberOfViewportsIsX, 4)));
        }
    }
}
