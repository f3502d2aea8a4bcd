namespace Autodesk.Civil.IDDA.Data
{
    /// <summary>
    /// Codes are grouped by hundreds per area, with 0 as success; the underlying type is ushort, so
    /// values must stay within 0 to 65535.
    /// </summary>
    public enum IPCCode: ushort
    {
        OK = 0,

        /// <summary>
        /// Values in the 100 range cover connection, service and authorisation failures rather than
        /// analysis itself.
        /// </summary>
        ERROR_UNKNOWN = 100,
        ERROR_OFFLINE = 101,
        ERROR_SERVICE_UNAVAILABLE = 102,
        ERROR_TIMEOUT = 103,
        ERROR_UNAUTHORIZED = 104,
        ERROR_ACCESS_DENIED = 105,
        ERROR_GENERAL = 106,

        ERROR_ANALYSIS_FAILED = 200,
        ERROR_START_ANALYSIS = 201,
        ERROR_GET_ANALYSIS_STATUS = 202,
        ERROR_GET_ANALYSIS_RESULT = 203,
        ERROR_ANALYSIS_VALIDATION = 204,

        ERROR_START_VALIDATION = 300,
        ERROR_GET_VALIDATION_RESULT = 301,
        ERROR_GET_VALIDATION_DETAILS = 302,
        ERROR_VALIDATION_TIMEOUT = 303,
        ERROR_DEV_ERROR = 304,

        ANALYSIS_CANCELLED = 400,

        ERROR_SAVE_SERVICE_REGION = 500,
        ERROR_SAVE_ANALYSIS_CRITERIA = 501,

        ERROR_FILE_NOT_FOUND = 600,
        ERROR_PARSING_FILE = 601,

        ERROR_INVALID_PAYLOAD = 700
    }
}
