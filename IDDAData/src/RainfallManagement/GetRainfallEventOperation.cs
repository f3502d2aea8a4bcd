/*
 * Looks up one rainfall event by its event id together with a rainfall id, and turns the request
 * away with InvalidParameter when either id is missing.
 */
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    /// <summary>
    /// Represents an operation that retrieves rainfall events based on their IDs.
    /// </summary>
    internal class GetRainfallEventOperation : ApiOperationHandler<GetRainfallEventOperationInput>, IApiOperation
    {
        private IRainfallRepository rainfallRepository { get; }

        public GetRainfallEventOperation(IRainfallRepository rainfallRepository)
        {
            this.rainfallRepository = rainfallRepository;
        }

        #region Public Methods

        public override ApiResponse HandleRequest(GetRainfallEventOperationInput payload)
        {
            // Both ids must be non-null and hold at least one non-whitespace character, so an id
            // such as " " fails here and never reaches the repository.
            if (string.IsNullOrWhiteSpace(payload.EventId) || string.IsNullOrWhiteSpace(payload.RainfallId))
            {
                return new ApiResponse(IPCCode.InvalidParameter, "Invalid request payload");
            }

            var rainfallEvent = rainfallRepository.GetRainfallEvent(payload.EventId, payload.RainfallId);
            
            // The lookup result is not checked, so whatever the repository returns, null included,
            // goes out with a success code.
            return new ApiResponse(IPCCode.Success, rainfallEvent);
        }
        #endregion Public Methods
    }
}
