/*
 * Declares an export step that takes the repository to read from as an argument and returns a
 * RainfallExportFormatBase for all sets or only the listed ids.
 */
using System.Collections.Generic;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    public interface IRainfallExportOperation
    {
        RainfallExportFormatBase ExportRainfallSets(IRainfallRepository rainfallRepository);
        RainfallExportFormatBase ExportRainfallSets(IRainfallRepository rainfallRepository, IEnumerable<string> rainfallIds);
    }
}
