/*
 * Sends HTTP requests to the water analysis service. Each public method builds a URL from
 * ServiceInfo's base endpoint plus an engine name, id or path, then goes through PostRequest or
 * GetRequest to SendRequest. SendRequest adds a bearer token, and a region header when the
 * registry value parses, then sends the request synchronously on one shared HttpClient and returns
 * the response body. Failures are logged and turned into CommunicationException codes by
 * HandleCommunicationException; exception types it does not map make SendRequest return null.
 * Every call blocks the calling thread.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Net.Http.Headers;
using System.Net.Sockets;
using Autodesk.Civil.IDDA.Data.Utils;
using IDDA_Mgd = Autodesk.Civil.IDDA.Mgd;
using IDDA_Data = Autodesk.Civil.IDDA.Data;

namespace Autodesk.Civil.IDDA.Client
{
    public static class IDDAClient
    {
        /// <summary>
        /// A single client is shared by all requests; headers go on each request message rather
        /// than on the client defaults, so the token and region are set afresh for every call.
        /// </summary>
        private static HttpClient httpClient = new HttpClient();

        // Validate and retrieve access token for the user
        // if user has logged-in and the provided access scope is valid.
        // and return the boolean value whether user has logged in or not
        private static bool AddAuthorizationHeader(HttpRequestHeaders headers)
        {
            try
            {
                // The same data:read scope is requested for POST calls as for GET calls.
                var secureToken = IDDA_Mgd.ServiceUtils.GetO2Tk("data:read");
                if (string.IsNullOrEmpty(secureToken))
                {
                    throw new CommunicationException(IDDA_Data.IPCCode.UNAUTHORIZED, "Unauthorized");
                }
                headers.Add("Authorization", $"Bearer {secureToken}");
                return true;
            }
            catch (Exception exc)
            {
                Logger.LogError(exc.Message);
                return false;
            }
        }

        public static void AddServiceRegionHeader(HttpRequestHeaders headers, ServiceInfo.IDDARegion region)
        {
            headers.Add("x-ads-region", region.ToString());
        }

        private static string SendRequest(HttpRequestMessage request)
        {
            if (!AddAuthorizationHeader(request.Headers))
            {
                Logger.LogError("Failed to add Authorization Header");
                throw new CommunicationException(IDDA_Data.IPCCode.UNAUTHORIZED, "Unauthorized");
            }
            // A missing or unparsable value only logs, and the request still goes out without an
            // x-ads-region header. A numeric string such as "1" also parses, giving GBR.
            string region = Utils.ReadServiceRegionFromRegistry();
            if (Enum.TryParse(region, out ServiceInfo.IDDARegion parsedRegion))
            {
                AddServiceRegionHeader(request.Headers, parsedRegion);
            }
            else
            {
                Logger.LogError("Failed to add service region to header");
            }
            
            try
            {
                var responseMessage = httpClient.Send(request);
                // For a non-2xx reply this throws an HttpRequestException with StatusCode set,
                // which lets HandleCommunicationException tell 401, 403/404 and other codes apart.
                responseMessage.EnsureSuccessStatusCode();
                // Blocking on Result wraps any read failure in an AggregateException, which the
                // first catch unpacks and maps one inner exception at a time.
                return responseMessage.Content.ReadAsStringAsync().Result;
            }
            catch (AggregateException ex)
            {
                foreach (var exception in ex.InnerExceptions)
                {
                    Logger.LogError(exception.Message);
                    HandleCommunicationException(exception);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex.Message);
                HandleCommunicationException(ex);
            }
            return null;
        }

        /// <summary>
        /// Maps failures as follows: WebException, SocketException, or an HttpRequestException with
        /// no status (no response received) become NETWORK_NOT_AVAILABLE; 401 becomes UNAUTHORIZED;
        /// 403 or 404 becomes SERVICE_CLIENT_UNAVAILABLE; any other status, e.g. 500, becomes
        /// SERVER_NOT_AVAILABLE. Other types return without throwing. The parameter takes an object
        /// so that inner exceptions can be passed in.
        /// </summary>
        private static void HandleCommunicationException(object ex)
        {
            if (ex is WebException || ex is SocketException)
            {
                throw new CommunicationException(IDDA_Data.IPCCode.NETWORK_NOT_AVAILABLE, "Network Offline");
            }
            if (ex is HttpRequestException)
            {
                var httpRequestException = ex as HttpRequestException;
                if (httpRequestException?.StatusCode == null)
                {
                    throw new CommunicationException(IDDA_Data.IPCCode.NETWORK_NOT_AVAILABLE, "Network Offline");
                }
                if (httpRequestException.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new CommunicationException(IDDA_Data.IPCCode.UNAUTHORIZED, "Unauthorized");
                }

                if (httpRequestException.StatusCode == HttpStatusCode.Forbidden ||
                    httpRequestException.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new CommunicationException(IDDA_Data.IPCCode.SERVICE_CLIENT_UNAVAILABLE, "Access Denied");
                }
                else
                {
                    throw new CommunicationException(IDDA_Data.IPCCode.SERVER_NOT_AVAILABLE, "Server Unreachable");
                }
            }
        }

        private static string PostRequest(string url, string payload)
        {
            using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Content = new StringContent(payload, Encoding.UTF8, "application/json");
            return SendRequest(request);
        }

        private static string GetRequest(string url)
        {
            using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
            return SendRequest(request);
        }

        // Validate payload
        public static string StartValidation(String payload)
        {
            // Uses swmmifd, the only EngineType value; interpolating the enum gives its name, so
            // the path becomes /analysis-validations/swmmifd.
            return StartValidation(payload, ServiceInfo.EngineType.swmmifd);
        }

        public static string StartValidation(String payload, ServiceInfo.EngineType engine)
        {
            String baseEndpoint = ServiceInfo.GetBaseEndpoint();
            String requestPath = $"/analysis-validations/{engine}";
            String url = baseEndpoint + requestPath;
            return PostRequest(url, payload);
        }

        public static String GetValidationResults(String validationId)
        {
            String baseEndpoint = ServiceInfo.GetBaseEndpoint();
            // Shares the /analysis-validations prefix with StartValidation; only the last segment
            // differs, an id here and an engine name there.
            String requestPath = $"/analysis-validations/{validationId}";
            String url = baseEndpoint + requestPath;
            return GetRequest(url);
        }

        public static String GetValidationResultDetails(String detailPath)
        {
            String baseEndpoint = ServiceInfo.GetBaseEndpoint();
            // detailPath is appended unchanged, and the base endpoint has no trailing slash, so
            // detailPath must begin with "/".
            String url = baseEndpoint + detailPath;
            return GetRequest(url);
        }

        // Start analysis on valid input payload
        public static String StartAnalysis(String payload)
        {
            return StartAnalysis(payload, ServiceInfo.EngineType.swmmifd);
        }

        public static String StartAnalysis(String payload, ServiceInfo.EngineType engine)
        {
            String baseEndpoint = ServiceInfo.GetBaseEndpoint();
            String requestPath = $"/analyses/{engine}";
            String url = baseEndpoint + requestPath;
            return PostRequest(url, payload);
        }

        public static String GetAnalysis(String analysisId)
        {
            String baseEndpoint = ServiceInfo.GetBaseEndpoint();
            // The id is concatenated without URL encoding.
            String requestPath = "/analyses/" + analysisId;
            String url = baseEndpoint + requestPath;
            return GetRequest(url);
        }

        public static String GetAnalysisResult(String analysisId)
        {
            String baseEndpoint = ServiceInfo.GetBaseEndpoint();
            String requestPath = $"/analyses/{analysisId}/result-summary";
            String url = baseEndpoint + requestPath;
            return GetRequest(url);
        }

        public static bool IsAuthenticated()
        {
            // Only asks the managed layer; no token is fetched and no request is sent.
            return IDDA_Mgd.ServiceUtils.IsAuthenticated();
        }
    }
}
