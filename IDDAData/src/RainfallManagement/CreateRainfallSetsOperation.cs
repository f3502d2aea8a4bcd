/*
 * Handles an API request that creates rainfall sets: the received list goes straight to the
 * repository, and a success code comes back.
 */
using System.Collections.Generic;
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement;

internal class CreateRainfallSetsOperation : ApiOperationHandler<List<RainfallSetInput>>, IApiOperation
{
    private IRainfallRepository _rainfallRepository;

    public CreateRainfallSetsOperation(IRainfallRepository rainfallRepository)
    {
        _rainfallRepository = rainfallRepository;
    }

    public override ApiResponse HandleRequest(List<RainfallSetInput> payload)
    {
        // The payload is passed on without any checks here, so any failure is whatever the
        // repository throws.
        _rainfallRepository.CreateRainfallSets(payload);
        return new ApiResponse(IPCCode.Success);
    }
}
