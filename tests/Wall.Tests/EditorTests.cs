using System.Collections.Generic;
using Conversions;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.Editor.Grid.Generator;
using Xunit;

namespace Wall.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// The grid generator (GridGeneratorViewModel.OnGenerate) turns each direction's spacing
        /// text into grid line locations through SpacingParser.BuildPositions, with the model's
        /// dimension formatter (WallUnitHelpers.CreateUnitFormatter).
        /// </summary>
        [Fact]
        public void GridSpacingTextGivesTheGridLineLocations()
        {
            var formatter = WallUnitHelpers.CreateUnitFormatter(LengthUnit.Meter, 3);

            IList<double> locations = new SpacingParser().BuildPositions(1.0, formatter, "3x2.5 1");

            Assert.Equal(new[] { 1.0, 3.5, 6.0, 8.5, 9.5 }, locations);
        }

        [Theory]
        [InlineData("2.5x3")]
        [InlineData("2x3x1")]
        [InlineData("3 abc")]
        [InlineData("0x2")]
        public void InvalidSpacingTextGivesNoGridLines(string spacing)
        {
            var formatter = WallUnitHelpers.CreateUnitFormatter(LengthUnit.Meter, 3);

            Assert.Null(new SpacingParser().BuildPositions(0.0, formatter, spacing));
        }
    }
}
