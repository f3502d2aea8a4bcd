using System.Linq;
using Autodesk.Civil.IDDA.Service;
using Xunit;

namespace Tests
{
    public class RainfallCsvImportTests
    {
        [Fact]
        public void TimeDepthRowsAfterAHeaderAreRead()
        {
            string[] lines = { "time,depth", "0,0", "5,1.5", "10,4" };

            var rows = RainfallEventDataImporter.ImportTimeDepths(_ => lines, "rain.csv").ToList();

            Assert.Equal(new[] { 0, 5, 10 }, rows.Select(r => r.time));
            Assert.Equal(new[] { 0, 1.5, 4 }, rows.Select(r => r.depth));
        }

        [Theory]
        [InlineData(new[] { "time,depth", "0,0", "5,x" }, "Row 2 is not a valid time and depth entry: \"5,x\"")]
        [InlineData(new[] { "time,depth", "0,0" }, "The file must contain at least 2 rows of time and depth data.")]
        public void ABadFileGivesTheParsingMessage(string[] lines, string message)
        {
            var e = Assert.Throws<ParsingException>(() => RainfallEventDataImporter.ImportTimeDepths(_ => lines, "rain.csv").ToList());

            Assert.Equal(message, e.Message);
        }
    }
}
