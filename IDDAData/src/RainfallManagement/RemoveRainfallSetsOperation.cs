/*
 * Deletes the rainfall sets whose ids make up the payload list, after a check that turns away
 * empty lists and blank ids with InvalidParameter.
 */
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    /// <summary>
    /// Represents an operation that removes rainfall sets and their associated events.
    /// </summary>
    internal class RemoveRainfallSetsOperation : ApiOperationHandler<List<string>>, IApiOperation
    {
        private IRainfallRepository rainfallRepository { get; }

        public RemoveRainfallSetsOperation(IRainfallRepository rainfallRepository)
        {
            this.rainfallRepository = rainfallRepository;
        }

        #region Public Methods
        
        public override ApiResponse HandleRequest(List<string> payload)
        {
            // An empty list, or one with any null or whitespace id such as ["s1", ""], rejects the
            // whole request before the repository is called, so no set in it is deleted.
            if (payload.Count == 0 || payload.Any(x => string.IsNullOrWhiteSpace(x)))
            {
                return new ApiResponse(IPCCode.InvalidParameter, "Invalid request payload");
            }

            rainfallRepository.DeleteRainfallSets(payload);
            return new ApiResponse(IPCCode.Success);
        }

        #endregion Public Methods
    }
}
