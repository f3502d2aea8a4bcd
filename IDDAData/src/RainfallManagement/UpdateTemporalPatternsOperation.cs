/*
 * Handles an update request for temporal patterns, forwarding the payload's list to the repository
 * in one call after rejecting an empty list.
 */
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    internal class UpdateTemporalPatternsOperation : ApiOperationHandler<UpdateTemporalPatternsOperationInput>
    {
        private readonly IRainfallRepository rainfallRepository;

        public UpdateTemporalPatternsOperation(IRainfallRepository rainfallRepository)
        {
            this.rainfallRepository = rainfallRepository;
        }

        public override ApiResponse HandleRequest(UpdateTemporalPatternsOperationInput payload)
        {
            // Count is read directly, so both the payload and its TemporalPatterns must be
            // non-null. A list with zero entries returns invalid payload without calling the
            // repository.
            if (payload.TemporalPatterns.Count == 0)
            {
                return ApiResponse.Failure(IPCCode.E_InvalidRequestPayload, "Invalid request payload");
            }

            rainfallRepository.UpdateTemporalPatterns(payload.TemporalPatterns);
            return ApiResponse.Success();
        }
    }
}
