/*
 * Updates rainfall events under one rainfall id by passing the payload's events to the repository
 * once the id and the event list pass a basic check.
 */
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    /// <summary>
    /// Represents an operation that updates rainfall events.
    /// </summary>
    internal class UpdateRainfallEventsOperation : ApiOperationHandler<UpdateRainfallEventOperationInput>, IApiOperation
    {
        private IRainfallRepository rainfallRepository { get; }

        public UpdateRainfallEventsOperation(IRainfallRepository rainfallRepository)
        {
            this.rainfallRepository = rainfallRepository;
        }

        #region Public Methods

        public override ApiResponse HandleRequest(UpdateRainfallEventOperationInput payload)
        {
            // Only the rainfall id and the list's presence and size are checked; the events
            // themselves, including their own ids, go to the repository as given.
            if (string.IsNullOrWhiteSpace(payload.RainfallId) || payload.RainfallEvents == null || payload.RainfallEvents.Count == 0)
            {
                return new ApiResponse(IPCCode.InvalidParameter, "Invalid request payload");
            }

            rainfallRepository.UpdateRainfallEvents(payload.RainfallEvents, payload.RainfallId);

            return new ApiResponse(IPCCode.Success);
        }
        #endregion Public Methods
    }
}
