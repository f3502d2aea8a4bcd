using System;

namespace Autodesk.Civil.IDDA.Data.DataApi
{
    /// <summary>
    /// T is an operation enum such as RainfallApiOperation; the constraint limits callers to enum
    /// types.
    /// </summary>
    public interface IApiService<in T> where T : Enum, IConvertible
    {
        /// <summary>
        /// Handles an incoming API request and returns the API response.
        /// </summary>
        /// <param name="operationName">The name of the operation to execute.</param>
        /// <param name="payload">The payload to handle for the request.</param>
        /// <returns>JSON-encoded API response encapsulating the result of the operation execution.</returns>
        ApiResponse HandleRequest(T operationName, System.Text.Json.JsonElement payload);

        /// <summary>
        /// Handles an incoming API request and returns the API response.
        /// </summary>
        /// <param name="encodedPayload">JSON-encoded string that represents the APIRequest object or its derived type.</param>
        /// <returns>JSON-encoded API response encapsulating the result of the operation execution.</returns>
        ApiResponse HandleRequest(string encodedPayload);
    }
}
