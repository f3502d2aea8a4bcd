// Stand-in for the host's sign-in and environment module: a token for the signed-in local user unless the host
// program was started signed out (HostStandIn.HostSession.SignedIn).
using System;
using System.Text;

namespace Autodesk.Civil.IDDA.Mgd
{
    public enum EnvironmentType
    {
        STG_DEV,
        STG,
        PRODUCTION
    }

    public static partial class ServiceUtils
    {
        /// <summary>The access token for the scope, or null when nobody is signed in.</summary>
        public static string GetO2Tk(string scope)
        {
            if (!IsAuthenticated())
            {
                return null;
            }
            return Convert.ToBase64String(Encoding.UTF8.GetBytes($"{Environment.UserName}:{scope}"));
        }

        public static bool IsAuthenticated()
        {
            return HostStandIn.HostSession.SignedIn;
        }

        public static EnvironmentType GetEnvironmentType()
        {
            return EnvironmentType.PRODUCTION;
        }
    }
}
