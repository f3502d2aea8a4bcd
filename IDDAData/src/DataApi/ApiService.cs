/*
 * Parses a JSON request string, checks its envelope and passes the operation name and payload to
 * the handler registered for that name in Operations. The typed overload then stamps the
 * response's Meta with the subclass's mutation verdict. A request that cannot be routed returns
 * InvalidParameter instead of throwing.
 */
using System.Text.Json;

namespace Autodesk.Civil.IDDA.Data.DataApi
{
    /// <summary>
    /// Routes a request to the operation registered for its name and marks the response with
    /// whether that operation changes stored data.
    /// The page sends the request as {"operation": "&lt;operation name&gt;", "data": &lt;payload&gt;}.
    /// </summary>
    public abstract class ApiService<TOperation> : IApiService<TOperation> where TOperation : struct, Enum, IConvertible
    {
        protected Dictionary<TOperation, IApiOperation> Operations { get; set; } = new();

        protected abstract bool IsMutationOperation(TOperation operation);

        public ApiResponse HandleRequest(TOperation operationName, JsonElement payload)
        {
            if (!Operations.TryGetValue(operationName, out var operation))
            {
                return new ApiResponse(IPCCode.InvalidParameter, $"Operation {operationName} has no handler");
            }

            var response = operation.HandleRequest(payload);
            // Meta is set after the handler returns, replacing any Meta the handler set. Only
            // registered operations get it; the no-handler reply keeps Meta null.
            response.Meta = new ApiResponseMeta { IsMutation = IsMutationOperation(operationName) };
            return response;
        }

        public ApiResponse HandleRequest(string encodedPayload)
        {
            JsonDocument request;
            try
            {
                request = JsonDocument.Parse(encodedPayload);
            }
            catch (Exception e) when (e is JsonException || e is ArgumentNullException)
            {
                return new ApiResponse(IPCCode.InvalidParameter, "Invalid request payload");
            }

            using (request)
            {
                // Enum.TryParse also accepts numeric text such as "7" and comma-separated lists,
                // which can yield values with no named member, so IsDefined rejects those. Names
                // match case-sensitively.
                if (request.RootElement.ValueKind != JsonValueKind.Object
                    || !request.RootElement.TryGetProperty("operation", out var operationElement)
                    || operationElement.ValueKind != JsonValueKind.String
                    || !Enum.TryParse(operationElement.GetString(), false, out TOperation operationName)
                    || !Enum.IsDefined(operationName))
                {
                    return new ApiResponse(IPCCode.InvalidParameter, "Invalid request payload");
                }

                // A missing data property leaves an Undefined element, which is still passed on.
                // The element can be read only until the using block disposes request, so a
                // handler must finish with it before returning.
                request.RootElement.TryGetProperty("data", out var data);
                return HandleRequest(operationName, data);
            }
        }
    }
}
