using System;
using System.Collections.Frozen;

using ClosedXML.Excel;

namespace Autodesk.Civil.IDDA.Data.Result.Exporters.Formatters
{
    internal static class WorksheetFormatter
    {
        /// <summary>
        /// lastRowToCheck bounds the rows measured, starting at row 1; widths are clamped between
        /// minSize and maxSize.
        /// </summary>
        public static void AdjustColumContents(this IXLWorksheet worksheet, int lastRowToCheck, int minSize, int maxSize)
        {
            try
            {
                var allCols = worksheet.ColumnsUsed();
                foreach (var col in allCols)
                {
                    // Hidden columns keep their width.
                    if (col.IsHidden)
                        continue;

                    col.AdjustToContents(1, lastRowToCheck, minSize, maxSize);
                }
            }
            catch (Exception) { }
        }
    }
}
