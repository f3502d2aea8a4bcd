/*
 * Handles a create-events request by handing the payload's events and rainfall id to the injected
 * repository, then answering with a success code.
 */
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    /// <summary>
    /// Represents an operation that creates new rainfall events.
    /// </summary>
    internal class CreateRainfallEventsOperation : ApiOperationHandler<CreateRainfallOperationInput>, IApiOperation
    {
        private IRainfallRepository rainfallRepository { get; }

        public CreateRainfallEventsOperation(IRainfallRepository rainfallRepository)
        {
            this.rainfallRepository = rainfallRepository;
        }

        #region Public Methods

        public override ApiResponse HandleRequest(CreateRainfallOperationInput payload)
        {
            // No field is checked first, unlike the update and remove operations, so a blank id or
            // an empty list goes to the repository as given.
            rainfallRepository.CreateRainfallEvents(payload.RainfallEvents, payload.RainfallId);
            return new ApiResponse(IPCCode.Success);
        }
        #endregion Public Methods
    }
}
