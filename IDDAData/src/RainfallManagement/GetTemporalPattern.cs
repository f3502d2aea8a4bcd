/*
 * Read-only handlers over the rainfall repository: one fetches a single temporal pattern by id,
 * one returns every pattern, and one returns pattern overviews. Each receives the repository
 * through its constructor and wraps the repository's result in a success response. Only the
 * single-pattern lookup validates its input.
 */
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    internal class GetTemporalPattern : ApiOperationHandler<string>
    {
        private readonly IRainfallRepository rainfallRepository;

        public GetTemporalPattern(IRainfallRepository rainfallRepository)
        {
            this.rainfallRepository = rainfallRepository;
        }

        public override ApiResponse HandleRequest(string TemporalPatternId)
        {
            // A null, empty or whitespace-only id is rejected with an invalid-payload failure
            // before the repository is called.
            if (string.IsNullOrWhiteSpace(TemporalPatternId))
            {
                return ApiResponse.Failure(IPCCode.E_InvalidRequestPayload, "Invalid request payload");
            }

            // Whatever the repository returns for this id is wrapped as success, so this handler
            // produces no separate not-found failure.
            TemporalPattern temporalPattern = rainfallRepository.GetTemporalPattern(TemporalPatternId);
            return ApiResponse.Success(temporalPattern);
        }
    }

    internal class GetAllTemporalPatterns : ApiOperationHandler
    {
        private readonly IRainfallRepository rainfallRepository;

        public GetAllTemporalPatterns(IRainfallRepository rainfallRepository)
        {
            this.rainfallRepository = rainfallRepository;
        }

        public override ApiResponse HandleRequest()
        {
            // The enumerable is handed to the response as returned, with no filtering or copying
            // here.
            IEnumerable<TemporalPattern> temporalPatterns = rainfallRepository.GetAllTemporalPatterns();
            return ApiResponse.Success(temporalPatterns);
        }
    }

    internal class GetAllTemporalPatternOverviews : ApiOperationHandler
    {
        private readonly IRainfallRepository rainfallRepository;

        public GetAllTemporalPatternOverviews(IRainfallRepository rainfallRepository)
        {
            this.rainfallRepository = rainfallRepository;
        }

        public override ApiResponse HandleRequest()
        {
            IEnumerable<TemporalPatternOverview> overviews = rainfallRepository.GetAllTemporalPatternOverviews();
            return ApiResponse.Success(overviews);
        }
    }
}
