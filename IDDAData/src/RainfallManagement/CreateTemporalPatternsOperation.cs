/*
 * Handles a create request for temporal patterns by passing the received list straight to the
 * rainfall repository and reporting success.
 */
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;
using System.Collections.Generic;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    internal class CreateTemporalPatternsOperation : ApiOperationHandler<List<TemporalPattern>>
    {
        private readonly IRainfallRepository rainfallRepository;

        public CreateTemporalPatternsOperation(IRainfallRepository rainfallRepository)
        {
            this.rainfallRepository = rainfallRepository;
        }

        public override ApiResponse HandleRequest(List<TemporalPattern> temporalPatterns)
        {
            // No empty check is made here, unlike the update and remove handlers, so the list
            // reaches the repository exactly as received.
            rainfallRepository.CreateTemporalPatterns(temporalPatterns);
            return ApiResponse.Success();
        }
    }
}
