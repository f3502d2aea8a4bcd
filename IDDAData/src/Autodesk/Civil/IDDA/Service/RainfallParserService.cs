/*
 * Turns a comma-separated file of time and depth pairs into TimeDepth values as an iterator, so
 * its checks and exceptions come only once the result is enumerated. The line source is called up
 * to three times for one path, to count, to test the header and to parse, so it must give the same
 * lines each time.
 */
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Autodesk.Civil.IDDA.Data.RainfallManagement;
using Autodesk.Civil.IDDA.Data.Resources;

using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Civil.IDDA.Service 
{
    public class ParsingException : System.Exception
    {
        public ParsingException(string message) : base(message)
        {

        }
    }
    public static class RainfallEventDataImporter
    {
        static readonly int MinRowsCount = 2;
        static readonly int MaxRowsCount = 25000;
        static readonly int MaxErrorsCount = 10;
        static readonly double MinSafeNumber = -1E+18;
        static readonly double MaxSafeNumber = 1E+18;

        public static IEnumerable<TimeDepth> ImportTimeDepths(IReadLines readLines, string filePath)
        {
            int rowCount = readLines(filePath).Count();

            var headerLineCount = (rowCount > 0 && isHeader(readLines(filePath).First())) ? 1 : 0;
            // The limits leave out the header: with one, 3 to 25001 lines pass; without one, 2 to
            // 25000 pass.
            if (rowCount > MaxRowsCount + headerLineCount) throw new ParsingException(string.Format(Resources.TOO_MANY_ROWS, MaxRowsCount));
            if (rowCount < MinRowsCount + headerLineCount) throw new ParsingException(string.Format(Resources.NO_ROWS, MinRowsCount));

            int index = 0;
            List<string> errors = new List<string>();

            foreach (var line in readLines(filePath))
            {
                // A line with no comma has only one field and is an invalid row.
                var values = line.Split(',');
                // A first line that fails here is skipped as the header with no error, whether or
                // not isHeader judged it one.
                if (int.TryParse(values[0], out int time) && values.Length > 1 &&
                    double.TryParse(values[1], out double depth) &&
                    time > MinSafeNumber && time < MaxSafeNumber &&
                    depth > MinSafeNumber && depth < MaxSafeNumber)
                {
                    yield return new TimeDepth() { time = time, depth = depth };
                }
                else if (index != 0) errors.Add(string.Format(Resources.INVALID_ENTRY_ROW, index, line));
                // index is the line's zero-based position in the file, header included, and is the
                // row number put in each error message.
                index++;
            }
            // Rows already yielded reach the caller before this throws; with 12 bad rows the
            // message gives both counts and then lists only the first 10.
            if (errors.Count > MaxErrorsCount) throw new ParsingException(
                string.Format(Resources.TOO_MANY_ERRORS, errors.Count, MaxErrorsCount) +
                "\n\n" + string.Join("\n", errors.Take(MaxErrorsCount)));
            if (errors.Count > 0) throw new ParsingException(string.Join("\n", errors));
        }
        /// <summary>
        /// A first line counts as a header when either field does not parse as a number, or it has
        /// no second field.
        /// </summary>
        private static bool isHeader(string header)
        {
            var fields = header.Split(',');
            return !int.TryParse(fields[0], out int _) || fields.Length < 2 || !double.TryParse(fields[1], out double _);
        }
    }
}
