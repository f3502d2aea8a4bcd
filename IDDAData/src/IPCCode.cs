/*
 * Defines ushort status codes for the outcome of IPC operations, grouped by hundreds: 0 for
 * success, 100s for general and connection failures, 200s analysis, 300s validation, 400
 * cancellation, 500s saving, 600s file handling and 700s payload problems. Many members are
 * aliases that share a value, so any comparison treats them as equal.
 */
namespace Autodesk.Civil.IDDA.Data
{
    public enum IPCCode: ushort
    {
        /// <summary>
        /// Every success alias equals 0, so a check against OK also matches Success, SUCCESS and
        /// IPC_ERR_OK.
        /// </summary>
        OK = 0,
        Success = OK,
        SUCCESS = OK,
        IPC_ERR_OK = OK,

        /// <summary>
        /// When an aliased value is turned back into a name, as ToString does, any of its aliases
        /// may come out, so match on values rather than names.
        /// </summary>
        ERROR_UNKNOWN = 100,
        IPC_ERR_UNKNOWN_ERROR = ERROR_UNKNOWN,
        UnexpectedError = ERROR_UNKNOWN,
        ERROR_OFFLINE = 101,
        NETWORK_NOT_AVAILABLE = ERROR_OFFLINE,
        ERROR_SERVICE_UNAVAILABLE = 102,
        SERVER_NOT_AVAILABLE = ERROR_SERVICE_UNAVAILABLE,
        ERROR_TIMEOUT = 103,
        ERROR_UNAUTHORIZED = 104,
        UNAUTHORIZED = ERROR_UNAUTHORIZED,
        ERROR_ACCESS_DENIED = 105,
        SERVICE_CLIENT_UNAVAILABLE = ERROR_ACCESS_DENIED,
        ERROR_GENERAL = 106,

        ERROR_ANALYSIS_FAILED = 200,
        IPCANALYSISAPIERROR = ERROR_ANALYSIS_FAILED,
        ERROR_START_ANALYSIS = 201,
        IPC_ERR_CONNECTION_FAIL = ERROR_START_ANALYSIS,
        ERROR_GET_ANALYSIS_STATUS = 202,
        IPC_ERR_GET_ANALYSIS_FAIL = ERROR_GET_ANALYSIS_STATUS,
        ERROR_GET_ANALYSIS_RESULT = 203,
        IPC_ERR_GET_ANALYSIS_RESULT_FAIL = ERROR_GET_ANALYSIS_RESULT,
        ERROR_ANALYSIS_VALIDATION = 204,
        IPC_ERR_VALIDATION_FAILURE = ERROR_ANALYSIS_VALIDATION,

        ERROR_START_VALIDATION = 300,
        IPCVALIDATIONERROR = ERROR_START_VALIDATION,
        ERROR_GET_VALIDATION_RESULT = 301,
        IPCGETVALIDATIONRESULTERROR = ERROR_GET_VALIDATION_RESULT,
        ERROR_GET_VALIDATION_DETAILS = 302,
        IPCGETVALIDATIONRESULTDETAILSERROR = ERROR_GET_VALIDATION_DETAILS,
        ERROR_VALIDATION_TIMEOUT = 303,
        ERROR_DEV_ERROR = 304,
        IPC_ERR_VALIDATION_HAS_DEV_ERROR = ERROR_DEV_ERROR,
        /// <summary>
        /// Warnings has its own value, 305, and no alias, though it sits among the validation
        /// codes.
        /// </summary>
        Warnings = 305,

        ANALYSIS_CANCELLED = 400,
        IPC_ERR_CANCELLED_BY_USER = ANALYSIS_CANCELLED,
        OperationCanceled = ANALYSIS_CANCELLED,
        IPCOPERATIONCANCELLED = ANALYSIS_CANCELLED,

        ERROR_SAVE_SERVICE_REGION = 500,
        ERROR_SAVE_ANALYSIS_CRITERIA = 501,

        ERROR_FILE_NOT_FOUND = 600,
        ERROR_PARSING_FILE = 601,
        NonCsvFile = ERROR_PARSING_FILE,
        OpenFileCancel = 602,

        ERROR_INVALID_PAYLOAD = 700,
        InvalidParameter = ERROR_INVALID_PAYLOAD,
        E_InvalidRequestPayload = ERROR_INVALID_PAYLOAD,
        ErrorMissingHTMLArgument = ERROR_INVALID_PAYLOAD,
        /// <summary>
        /// ErrorObjectIdIsNull is the only 700-range code that is not an alias of
        /// ERROR_INVALID_PAYLOAD.
        /// </summary>
        ErrorObjectIdIsNull = 701
    }
}
