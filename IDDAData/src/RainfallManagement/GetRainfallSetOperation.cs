using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    /// <summary>
    /// Represents an operation that retrieves a rainfall set based on its ID.
    /// </summary>
    internal class GetRainfallSetOperation : ApiOperationHandler<string>, IApiOperation
    {
        private IRainfallRepository rainfallRepository { get; }

        public GetRainfallSetOperation(IRainfallRepository rainfallRepository)
        {
            this.rainfallRepository = rainfallRepository;
        }

        #region Public Methods

        /// <summary>
        /// The ID is not checked for null or whitespace here, unlike the other handlers.
        /// </summary>
        public override ApiResponse HandleRequest(string RainfallId)
        {
            // An unknown or empty ID gives no set, and so an InvalidParameter response.
            var rainfallSet = rainfallRepository.GetRainfallSets(new List<string>() { RainfallId }).FirstOrDefault();
            if (rainfallSet == null)
            {
                return new ApiResponse(IPCCode.InvalidParameter, "Invalid request payload");
            }
            return new ApiResponse(IPCCode.Success, rainfallSet);
        }

        #endregion Public Methods
    }
}
