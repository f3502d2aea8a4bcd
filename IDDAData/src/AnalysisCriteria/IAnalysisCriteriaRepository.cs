/*
 * Declares access to the rainfall selection, a set of strings that can be upserted, partly removed
 * or read back.
 */
using System.Collections.Generic;

namespace Autodesk.Civil.IDDA.Data.AnalysisCriteria
{
    public interface IAnalysisCriteriaRepository
    {
        void UpsertRainfallSelection(IEnumerable<string> rainfallSelection);
        void RemoveRainfallsFromSelection(IEnumerable<string> rainfallSelectionToRemove);
        IEnumerable<string> GetRainfallSelection();
    }
}
