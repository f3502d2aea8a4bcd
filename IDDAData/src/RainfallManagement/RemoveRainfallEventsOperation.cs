/*
 * Deletes a list of rainfall events under a given rainfall id after checking the payload, replying
 * with InvalidParameter on bad input and with success otherwise.
 */
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;
using System.Linq;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    /// <summary>
    /// Represents an operation that removes rainfall events.
    /// </summary>
    internal class RemoveRainfallEventsOperation : ApiOperationHandler<RemoveRainfallEventsOperationInput>, IApiOperation
    {
        private IRainfallRepository rainfallRepository { get; }

        public RemoveRainfallEventsOperation(IRainfallRepository rainfallRepository)
        {
            this.rainfallRepository = rainfallRepository;
        }

        #region Public Methods

        public override ApiResponse HandleRequest(RemoveRainfallEventsOperationInput payload)
        {
            // Rejects a blank rainfall id, a null or empty id list, and any blank entry in that
            // list; for example ["a", " "] fails as a whole, so none of its events are deleted.
            if (string.IsNullOrWhiteSpace(payload.RainfallId) || payload.RainfallEventsIds == null || payload.RainfallEventsIds.Count == 0 || payload.RainfallEventsIds.Any(x => string.IsNullOrWhiteSpace(x)))
            {
                return new ApiResponse(IPCCode.InvalidParameter, "Invalid request payload");
            }

            rainfallRepository.DeleteRainfallEvents(payload.RainfallEventsIds, payload.RainfallId);
            return new ApiResponse(IPCCode.Success);
        }

        #endregion Public Methods
    }
}
