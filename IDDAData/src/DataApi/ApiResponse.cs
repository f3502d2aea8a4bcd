namespace Autodesk.Civil.IDDA.Data.DataApi
{
    /// <summary>
    /// What the service tells the page about a handled request.
    /// </summary>
    public class ApiResponseMeta
    {
        /// <summary>
        /// True when the operation changes stored data.
        /// </summary>
        public bool IsMutation { get; set; }
    }

    /// <summary>
    /// Result of an API operation: a code with data on success, or a code with a message (and
    /// optional detail in Data) on failure. A non-null Message marks an error.
    /// </summary>
    public class ApiResponse
    {
        public IPCCode Code { get; }

        public object Data { get; }

        public string? Message { get; }

        public ApiResponseMeta? Meta { get; set; }

        public ApiResponse(IPCCode code)
        {
            Code = code;
        }

        public ApiResponse(IPCCode code, object data)
        {
            Code = code;
            Data = data;
        }

        public ApiResponse(IPCCode code, string message)
        {
            Code = code;
            Message = message;
        }

        public ApiResponse(IPCCode code, string message, object data)
        {
            Code = code;
            Message = message;
            Data = data;
        }

        public static ApiResponse Success()
        {
            return new ApiResponse(IPCCode.Success);
        }

        public static ApiResponse Success(object data)
        {
            return new ApiResponse(IPCCode.Success, data);
        }

        public static ApiResponse Failure(IPCCode code, string message)
        {
            return new ApiResponse(code, message);
        }
    }
}
