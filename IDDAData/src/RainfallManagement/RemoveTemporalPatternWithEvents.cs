/*
 * Handles removal of a temporal pattern together with its linked rainfall data. The pattern id is
 * checked first. It is then passed, with the input's rainfall-with-events and rainfall id fields,
 * to a single repository delete call.
 */
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;
using Newtonsoft.Json.Linq;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    internal class RemoveTemporalPatternWithEvents : ApiOperationHandler<RemoveTemporalPatternWithEventsInput>
    {
        private readonly IRainfallRepository rainfallRepository;

        public RemoveTemporalPatternWithEvents(IRainfallRepository rainfallRepository)
        {
            this.rainfallRepository = rainfallRepository;
        }

        public override ApiResponse HandleRequest(RemoveTemporalPatternWithEventsInput data)
        {
            // Only the pattern id is validated. The other two fields go to the repository as
            // received. Because this check reads a field of data, data must be non-null.
            if (string.IsNullOrWhiteSpace(data.temporalPatternId))
            {
                return ApiResponse.Failure(IPCCode.E_InvalidRequestPayload, "Invalid request payload");
            }

            rainfallRepository.DeleteTemporalPatternWithEvents(data.rainfallWithEvents, data.rainfallIds, data.temporalPatternId);
            return ApiResponse.Success();
        }
    }
}
