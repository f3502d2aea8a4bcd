/*
 * Handles an API request that updates rainfall sets, rejecting bad payloads before the repository
 * is called.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement;

internal class UpdateRainfallSetsOperation : ApiOperationHandler<List<RainfallSetInput>>, IApiOperation
{
    private IRainfallRepository _rainfallRepository;

    public UpdateRainfallSetsOperation(IRainfallRepository rainfallRepository)
    {
        _rainfallRepository = rainfallRepository;
    }

    public override ApiResponse HandleRequest(List<RainfallSetInput> payload)
    {
        // An empty list, a null entry, or an entry whose id is null, empty or whitespace makes the
        // whole request fail with InvalidParameter, and no set is updated.
        if (payload.Count == 0 || payload.Any(x => x is null || string.IsNullOrWhiteSpace(x.id)))
        {
            return new ApiResponse(IPCCode.InvalidParameter, "Invalid request payload");
        }

        _rainfallRepository.UpdateRainfallSets(payload);
        return new ApiResponse(IPCCode.Success);
    }
}
