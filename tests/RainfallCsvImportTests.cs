/*
 * Checks the rainfall CSV importer, which turns a header line and then comma-separated time and
 * depth rows into time and depth pairs, and which throws ParsingException with a fixed message
 * when a file has too few rows, too many rows or a row it cannot read.
 */
using System.Linq;
using Autodesk.Civil.IDDA.Service;
using Xunit;

namespace Tests
{
    public class RainfallCsvImportTests
    {
        // A first line with no second field, such as a year as the title, is a header too.
        [Theory]
        [InlineData("time,depth")]
        [InlineData("2025")]
        public void TimeDepthRowsAfterAHeaderAreRead(string header)
        {
            string[] lines = { header, "0,0", "5,1.5", "10,4" };

            // The first argument reads the lines for the given path; here it ignores the path and
            // returns the array, so no file on disk is read.
            var rows = RainfallEventDataImporter.ImportTimeDepths(_ => lines, "rain.csv").ToList();

            Assert.Equal(new[] { 0, 5, 10 }, rows.Select(r => r.time));
            Assert.Equal(new[] { 0, 1.5, 4 }, rows.Select(r => r.depth));
        }

        // 2 to 25 000 data rows are taken; the header line does not count.
        [Theory]
        [InlineData(1, null, "The file must contain at least 2 rows of time and depth data.")]
        [InlineData(25000, null, null)]
        [InlineData(25001, null, "The file has more than 25000 rows of time and depth data.")]
        [InlineData(1, "5,x", "Row 2 is not a valid time and depth entry: \"5,x\"")]
        [InlineData(2, "30", "Row 3 is not a valid time and depth entry: \"30\"")]
        public void AFileOutsideTheRowLimitsOrWithABadRowGivesTheParsingMessage(int rows, string? badRow, string? message)
        {
            // Data rows are counted from 1 and the header is not counted: with 2 rows and "30"
            // appended, the rows are "0,1", "1,1" and "30", so the message names row 3.
            var lines = new[] { "time,depth" }.Concat(Enumerable.Range(0, rows).Select(i => $"{i},1"));
            if (badRow != null) lines = lines.Append(badRow);
            var file = lines.ToArray();

            var e = Record.Exception(() => RainfallEventDataImporter.ImportTimeDepths(_ => file, "rain.csv").ToList());

            // A null message means nothing may be thrown: Record.Exception returns null when the
            // call succeeds, so the 25000-row case passes only if the import completes.
            Assert.Equal(message, e?.Message);
            if (e != null) Assert.IsType<ParsingException>(e);
        }
    }
}
