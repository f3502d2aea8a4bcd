/*
 * Answers a request that carries no payload with the overviews from the repository's parameterless
 * GetRainfallSetsOverviews call, wrapped in a success response.
 */
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    /// <summary>
    /// Represents an operation that retrieves all rainfall sets and their events overviews.
    /// </summary>
    internal class GetAllRainfallSetsOverviewsOperation : ApiOperationHandler, IApiOperation
    {
        private IRainfallRepository rainfallRepository { get; }

        public GetAllRainfallSetsOverviewsOperation(IRainfallRepository rainfallRepository)
        {
            this.rainfallRepository = rainfallRepository;
        }

        #region Public Methods

        public override ApiResponse HandleRequest()
        {
            // No id list is passed here, unlike the batch write's call with its upsert ids, so no
            // filtering by id is asked for.
            var rainfallSetsOverviews = rainfallRepository.GetRainfallSetsOverviews();

            return new ApiResponse(IPCCode.Success, rainfallSetsOverviews);
        }
        
        #endregion Public Methods
    }
}
