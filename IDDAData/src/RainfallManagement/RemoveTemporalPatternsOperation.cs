/*
 * Handles deletion of temporal patterns by id, passing the whole id array to the repository in one
 * call.
 */
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    internal class RemoveTemporalPatternsOperation : ApiOperationHandler<string[]>
    {
        private readonly IRainfallRepository rainfallRepository;

        public RemoveTemporalPatternsOperation(IRainfallRepository rainfallRepository)
        {
            this.rainfallRepository = rainfallRepository;
        }

        public override ApiResponse HandleRequest(string[] TemporalPatternIds)
        {
            // A null or zero-length array fails with invalid payload before the repository is
            // touched. The individual ids inside a non-empty array are not checked here.
            if (TemporalPatternIds == null || TemporalPatternIds.Length == 0)
            {
                return ApiResponse.Failure(IPCCode.E_InvalidRequestPayload, "Invalid request payload");
            }

            rainfallRepository.DeleteTemporalPatterns(TemporalPatternIds);
            return ApiResponse.Success();
        }
    }
}
