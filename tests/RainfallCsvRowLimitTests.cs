using System.Linq;
using Autodesk.Civil.IDDA.Service;
using Xunit;

namespace Tests
{
    // The time-depth import takes at most 25 000 data rows; the header line does not count.
    public class RainfallCsvRowLimitTests
    {
        [Theory]
        [InlineData(25000, null)]
        [InlineData(25001, "The file has more than 25000 rows of time and depth data.")]
        public void MoreDataRowsThanTheLimitAreRefused(int rows, string? message)
        {
            var lines = new[] { "time,depth" }.Concat(Enumerable.Range(0, rows).Select(i => $"{i},1")).ToArray();

            var e = Record.Exception(() => RainfallEventDataImporter.ImportTimeDepths(_ => lines, "rain.csv").ToList());

            Assert.Equal(message, e?.Message);
        }
    }
}
