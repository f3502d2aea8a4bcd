using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    /// <summary>
    /// Represents an operation that write rainfall set data to the database. If the input rainfall set id exist in the database, it will update the data, otherwise, create new sets.
    /// </summary>
    internal class BatchWriteRainfallSetsOperation : ApiOperationHandler<BatchWriteRainfallSetsOperationInput>, IApiOperation
    {
        private IRainfallRepository rainfallRepository { get; }

        public BatchWriteRainfallSetsOperation(IRainfallRepository rainfallRepository)
        {
            this.rainfallRepository = rainfallRepository;
        }

        #region Public Methods

        public override ApiResponse HandleRequest(BatchWriteRainfallSetsOperationInput payload)
        {
            // The HashSet removes duplicate IDs, so each set is deleted once and the overlap check
            // below is a constant-time lookup.
            var removeSet = new HashSet<string>(payload.Remove);

            // Validate that the same item is not in both remove and upsert lists
            if (payload.Upsert.Any(x => removeSet.Contains(x.id)))
            {
                // Rejected before any delete runs, so a conflicting request leaves the data
                // unchanged.
                return new ApiResponse(IPCCode.InvalidParameter, "Cannot remove and update the same item");
            }

            // Remove rainfall sets
            if (payload.Remove.Any())
            {
                // Removal runs before the existence lookup below, so those IDs cannot count as
                // existing when upserts are split.
                rainfallRepository.DeleteRainfallSets(removeSet.ToList());
            }

            var upsertIds = payload.Upsert.Select(input => input.id).ToList();
            // Only IDs already stored come back; any upsert ID missing from this map is treated as
            // new. ToDictionary throws if the repository returns two overviews with the same
            // rainfallId.
            var overviewsMap = rainfallRepository.GetRainfallSetsOverviews(upsertIds)
                .ToDictionary(o => o.rainfallId);

            // Splits on existence: key true means update, false means create. With 3 inputs of
            // which 1 exists, that gives 1 update and 2 creates.
            var groups = payload.Upsert
                .GroupBy(input => overviewsMap.ContainsKey(input.id));

            // When every input exists there is no false group, so an empty list stands in to keep
            // the count at zero.
            var createSets = groups
                .FirstOrDefault(g => !g.Key)?.ToList() ?? new List<RainfallSetInput>();

            var updateSets = groups
                .FirstOrDefault(g => g.Key)?.ToList() ?? new List<RainfallSetInput>();

            if (updateSets.Count > 0)
            {
                rainfallRepository.UpdateRainfallSets(updateSets);
            }

            if (createSets.Count > 0)
            {
                rainfallRepository.CreateRainfallSets(createSets);
            }

            // removed counts the raw Remove list, duplicates included, not the distinct IDs
            // actually deleted.
            return new ApiResponse(IPCCode.Success, new
            {
                removed = payload.Remove.Count(),
                created = createSets.Count,
                updated = updateSets.Count
            });
        }
    }
    #endregion Public Methods
}
