/*
 * Checks network reachability every five seconds with a GET to a health-check URL and pushes
 * {"online":true} or {"online":false} to the web side through acjsInvokeAsync. The static started
 * flag lets only the first StartMonitoring call run the loop, and it is never reset. The static
 * cancellation source is shared by all callers; once StopMonitoring cancels it, it stays
 * cancelled.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using static Autodesk.Civil.IDDA.WebInterop;
using Newtonsoft.Json;

namespace Autodesk.Civil.IDDA.Service
{
    public static class NetworkMonitor
    {
        private static readonly string HEALTHCHECK_URL = "https://healthcheck.example";
        private static readonly int HEALTHCHECK_INTERVAL = 5000; // 5 seconds

        private static readonly HttpClient client = new HttpClient();
        private static readonly CancellationTokenSource cts = new CancellationTokenSource();
        
        private static bool started = false;

        public static async Task StartMonitoring(CancellationToken token)
        {
            if (started)
            {
                return;
            }

            started = true;
            // The loop watches the caller's token and the class's own source, so StopMonitoring ends it too.
            token = CancellationTokenSource.CreateLinkedTokenSource(token, cts.Token).Token;
            while (!token.IsCancellationRequested)
            {
                try
                {
                    // Any HTTP response counts as online, including error status codes, because
                    // GetAsync throws only when no response arrives.
                    await client.GetAsync(HEALTHCHECK_URL);
                    var status = new { online = true };
                    acjsInvokeAsync("networkStatus", JsonConvert.SerializeObject(status));
                }
                catch
                {
                    var status = new { online = false };
                    acjsInvokeAsync("networkStatus", JsonConvert.SerializeObject(status));
                }

                // When the token is cancelled during this wait, Task.Delay throws
                // TaskCanceledException, so the method usually ends with that exception rather
                // than through the loop test.
                await Task.Delay(HEALTHCHECK_INTERVAL, token);
            }
        }

        public static void StopMonitoring()
        {
            cts.Cancel();
        }
    }
}
