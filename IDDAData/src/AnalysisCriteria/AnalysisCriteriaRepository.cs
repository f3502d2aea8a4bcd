/*
 * Wraps each rainfall-selection storage call in a database transaction. Upsert and removal go
 * through DatabaseUtils.WithTransactionVoid, and reads go through DatabaseUtils.WithTransaction,
 * which hands the storage result back to the caller. The repository keeps no state beyond the
 * injected storage.
 */
using System.Collections.Generic;
using Autodesk.Civil.IDDA.Data.Utils;

namespace Autodesk.Civil.IDDA.Data.AnalysisCriteria;

public class AnalysisCriteriaRepository : IAnalysisCriteriaRepository
{
    private readonly IAnalysisCriteriaStorage storage;

    /// <summary> Constructor of AnalysisCriteriaRepository</summary>
    public AnalysisCriteriaRepository(IAnalysisCriteriaStorage storage)
    {
        this.storage = storage;
    }

    public void UpsertRainfallSelection(IEnumerable<string> rainfallSelection)
    {
        DatabaseUtils.WithTransactionVoid(() =>
        {
            storage.UpsertRainfallSelection(rainfallSelection);
        });
    }

    public void RemoveRainfallsFromSelection(IEnumerable<string> rainfallSelection)
    {
        DatabaseUtils.WithTransactionVoid(() =>
        {
            // Removal is left to the storage, which reads the whole stored list, filters it and
            // writes it back.
            storage.DeleteRainfallSelection(rainfallSelection);
        });
    }

    public IEnumerable<string> GetRainfallSelection()
    {
        return DatabaseUtils.WithTransaction(() => storage.ReadRainfallSelection());
    }
}
