/*
 * Exports all rainfall sets, or only those with the given ids, as a RainfallExportFormatBase.
 */
using System.Collections.Generic;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    public interface IRainfallExport
    {
        RainfallExportFormatBase ExportRainfallSets();
        RainfallExportFormatBase ExportRainfallSets(IEnumerable<string> rainfallIds);
    }
}
