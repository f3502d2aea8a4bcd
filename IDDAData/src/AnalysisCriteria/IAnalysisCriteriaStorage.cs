/*
 * Declares storage for the rainfall selection strings: upsert, delete of the given entries, and
 * read.
 */
using System.Collections.Generic;

namespace Autodesk.Civil.IDDA.Data.AnalysisCriteria
{
    public interface IAnalysisCriteriaStorage 
    {
        void UpsertRainfallSelection(IEnumerable<string> rainfallSelection);
        void DeleteRainfallSelection(IEnumerable<string> rainfallSelectionToRemove);
        IEnumerable<string> ReadRainfallSelection();
    }
}
