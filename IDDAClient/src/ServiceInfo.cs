/*
 * Builds the service base URL from a host, service name and API version that are fixed once in the
 * static constructor. The environment type reported by the managed layer selects the staging or
 * production host and service; an unrecognised type logs an error and keeps the production
 * defaults. A non-empty IDDA_SERVICE_LOCALHOST_PORT then replaces only the host.
 */
using System;
using IDDA_Mgd = Autodesk.Civil.IDDA.Mgd;

namespace Autodesk.Civil.IDDA.Client
{
    public static class ServiceInfo
    {
        /// <summary>
        /// IDDAClient sends these names as they stand in the x-ads-region header.
        /// </summary>
        public enum IDDARegion
        {
            USA,
            GBR,
            AUS,
        };

        public enum EngineType
        {
            /// <summary>
            /// The value's name is used directly as a URL path segment.
            /// </summary>
            swmmifd = 0,
        };

        private readonly static String host;
        private readonly static String service;
        private readonly static String apiVersion;

        static ServiceInfo()
        {
            host = "https://developer.api.autodesk.com";
            service = "water-analysis";
            apiVersion = "v2";

            IDDA_Mgd.EnvironmentType environmentType = IDDA_Mgd.ServiceUtils.GetEnvironmentType();

            switch (environmentType)
            {
                case IDDA_Mgd.EnvironmentType.STG_DEV:
                    host = "https://developer-stg.api.autodesk.com";
                    service = "water-analysis-dev";
                    break;
                case IDDA_Mgd.EnvironmentType.STG:
                    host = "https://developer-stg.api.autodesk.com";
                    service = "water-analysis";
                    break;
                case IDDA_Mgd.EnvironmentType.PRODUCTION:
                    host = "https://developer.api.autodesk.com";
                    service = "water-analysis";
                    break;
                default:
                    Logger.LogError($"Invalid Environment Type: {environmentType}");
                    break;
            }

            // When IDDA_SERVICE_LOCALHOST_PORT is set, the service on this machine is used in place
            // of the host chosen above.
            var port = Environment.GetEnvironmentVariable("IDDA_SERVICE_LOCALHOST_PORT");
            if (!string.IsNullOrEmpty(port))
            {
                // Switches to plain http; the port text is not validated, and the service and
                // apiVersion chosen above stay in the path.
                host = "http://127.0.0.1:" + port;
            }
        }

        public static String GetBaseEndpoint()
        {
            // No trailing slash is added, so the paths appended by callers must start with "/".
            return $"{host}/{service}/{apiVersion}";
        }
    }
}
