namespace Autodesk.Civil.IDDA.Data.DataApi
{
    /// <summary>
    /// One implementation per operation; it receives the request payload already extracted as a
    /// JSON element.
    /// </summary>
    public interface IApiOperation
    {
        /// <summary>
        /// Handles deserialisation of data object, executes Operation with payload.
        /// </summary>
        /// <param name="dataJson">The deserialized data of type Data.</param>
        /// <returns>JSON-encoded API response encapsulating the result of the operation execution.</returns>
        ApiResponse HandleRequest(System.Text.Json.JsonElement dataJson);
    }
}
