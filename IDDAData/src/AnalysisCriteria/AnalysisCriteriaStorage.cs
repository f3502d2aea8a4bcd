/*
 * Persists the rainfall selection as a string collection under a single key from StorageKeys,
 * using DatabaseUtils to save it to and load it from the NOD.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Civil.IDDA.Data.Utils;

namespace Autodesk.Civil.IDDA.Data.AnalysisCriteria;

public class AnalysisCriteriaStorage : IAnalysisCriteriaStorage
{
    private readonly StorageKeys storageKeys;

    /// <summary>
    /// AnalysisCriteriaStorage constructor
    ///</summary>
    public AnalysisCriteriaStorage(StorageKeys storageKeys)
    {
        this.storageKeys = storageKeys;
    }

    public void UpsertRainfallSelection(IEnumerable<string> newRainfallSelections)
    {
        DatabaseUtils.SaveDataToNod(newRainfallSelections, storageKeys.GetRainfallSelectionKey());
    }

    public IEnumerable<string> ReadRainfallSelection()
    {
        // A missing entry reads as an empty array, so callers get an empty sequence rather than
        // null.
        return DatabaseUtils.LoadDataFromNod<IEnumerable<string>>(storageKeys.GetRainfallSelectionKey()) ?? Array.Empty<string>();
    }

    public void DeleteRainfallSelection(IEnumerable<string> rainfallSelectionToRemove)
    {
        // Removal is a read-modify-write of the whole list. Ids in the removal set are dropped,
        // the rest keep their order, and the result overwrites the stored value. Example: stored
        // [a,b,c] with removal [b,x] saves [a,c].
        List<string> list = ReadRainfallSelection().ToList();
        HashSet<string> removalSet = new HashSet<string>(rainfallSelectionToRemove);
        list.RemoveAll(x => removalSet.Contains(x));
        DatabaseUtils.SaveDataToNod(list, storageKeys.GetRainfallSelectionKey());
    }
}
