/*
 * Rainfall API contract: an IApiService keyed by RainfallApiOperation, with no members of its own.
 */
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Service;
using Newtonsoft.Json.Linq;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    public interface IRainfallService : IApiService<RainfallApiOperation>
    {
    }
}
