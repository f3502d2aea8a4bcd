/*
 * Exercises the analysis service client against a local analysis server on a loopback port. It
 * covers a full analysis run, a failing validation, and the mapping of transport failures to
 * communication error codes. LocalAnalysisService picks a free port once, publishes it through
 * IDDA_SERVICE_LOCALHOST_PORT and keeps one server running. Each test's constructor calls Start,
 * so the server is up before any client call. Payload builds a request body by hand, and
 * SamplePayload builds one by reading the sample drawing's network. Tests that stop the server or
 * sign out restore that shared state in finally blocks.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using AnalysisServiceStandIn;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.IDDA.Client;
using Autodesk.Civil.IDDA.Data;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using HostStandIn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The analysis service stand-in, started once per test run on a free loopback port; the client is pointed at it
    /// through IDDA_SERVICE_LOCALHOST_PORT before it first builds its address.
    /// </summary>
    public static class LocalAnalysisService
    {
        /// <summary>
        /// Serializes Start and Stop, so the port is chosen and the server created at most once
        /// even when they are called concurrently.
        /// </summary>
        private static readonly object gate = new object();
        private static int port;
        private static AnalysisServer server;

        public static void Start()
        {
            lock (gate)
            {
                // A port of zero means none has been chosen yet. Once set, it is kept for the rest
                // of the run, so a restart after Stop binds the same port the client already read
                // from the environment variable.
                if (port == 0)
                {
                    // Binding to port 0 lets the OS assign a free loopback port. The listener is
                    // stopped right away so the server can bind that port itself.
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    port = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                    // Set before any client call, so the client builds its address from this port.
                    Environment.SetEnvironmentVariable("IDDA_SERVICE_LOCALHOST_PORT", port.ToString());
                }
                // Creates a server only when none is running, so repeated Start calls are cheap
                // and a Start after Stop brings it back on the same port.
                server ??= AnalysisServer.Start(port);
            }
        }

        public static void Stop()
        {
            lock (gate)
            {
                // Clearing the field lets the next Start create a fresh server; the port is not
                // reset.
                server?.Dispose();
                server = null;
            }
        }
    }

    [Collection("Host")]
    public class AnalysisServiceClientTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so this runs before every test and brings the
        /// server back if an earlier test left it stopped.
        /// </summary>
        public AnalysisServiceClientTests()
        {
            LocalAnalysisService.Start();
        }

        // {"input": ...} of the shape DrainageSiteMapping.ToApsJsonText sends: two manholes and the pipe between them.
        private static string Payload(string endStructure = "s2")
        {
            var structure = new Func<double, double, JObject>((cover, invert) => new JObject
            {
                ["waterStructure"] = new JObject
                {
                    ["$typeid"] = "autodesk.aec.water:component.manhole-1.0.0",
                    ["$value"] = new JObject { ["coverLevel"] = cover, ["invertLevel"] = invert }
                }
            });
            // endStructure goes into c1's end reference. An id that is not a key of structures,
            // such as "nowhere", makes the connection point at a missing structure, which the
            // validation test relies on.
            var system = new JObject
            {
                ["connections"] = new JObject
                {
                    ["c1"] = new JObject
                    {
                        ["id"] = "c1",
                        ["waterConnection"] = new JObject
                        {
                            ["$typeid"] = "autodesk.aec.water:component.hydraulicConnection-1.0.0",
                            ["$value"] = new JObject
                            {
                                ["upstreamInvertLevel"] = 10.0,
                                ["downstreamInvertLevel"] = 9.0,
                                ["startStructureReference"] = new JObject { ["objectId"] = new JObject { ["id"] = "s1" } },
                                ["endStructureReference"] = new JObject { ["objectId"] = new JObject { ["id"] = endStructure } }
                            }
                        }
                    }
                },
                ["structures"] = new JObject { ["s1"] = structure(14.0, 10.0), ["s2"] = structure(12.0, 8.0) }
            };
            var value = new JObject { ["name"] = "IDDA input json", ["drainageSystems"] = new JObject { ["network1guid"] = system } };
            // Wraps the system as {"input": {"$value": {...}}} and returns it as JSON text through
            // JObject.ToString.
            return new JObject { ["input"] = new JObject { ["$value"] = value } }.ToString();
        }

        private static CommunicationException Failure(Action call)
        {
            // Returns the thrown exception so the caller can check its ErrorCode and Message. Any
            // other exception type, or none, fails the test.
            return Assert.Throws<CommunicationException>(call);
        }

        // The payload the plug-in sends for the sample drawing's network (picked by its pipe P-1).
        private static string SamplePayload()
        {
            // The reader is cleared before the read and again in finally, so each payload starts
            // from an empty reader and leaves one behind.
            var reader = new DrainageSystemReader();
            try
            {
                var database = HostSession.OpenDrawing("sample.dwg.json").Database;
                reader.clearReader();
                // Picks the network by one element's handle. The reader tests show that any
                // element of the network reads the whole network.
                reader.readFromDatabase(database.GetObjectId(false, new Handle(0x1B0), 0));
                // Default analysis criteria are attached because the payload carries the criteria
                // alongside the drainage system.
                reader.DS.analysisCriteria = DrainageSiteMapping.convertAnalysisCriteria(new Autodesk.Civil.IDDA.Data.AnalysisCriteria.AnalysisCriteria());
                return DrainageSiteMapping.ToApsJsonText(reader.DS);
            }
            finally
            {
                reader.clearReader();
                // Closes the drawing so the next test opens its own.
                HostSession.CloseAll();
            }
        }

        /// <summary>
        /// Returns the sorted property names of a JSON object, so two keyed collections compare as
        /// id sets regardless of order. Throws InvalidCastException if the token is not an object.
        /// </summary>
        private static string[] Ids(JToken elements) => ((JObject)elements).Properties().Select(p => p.Name).OrderBy(n => n).ToArray();

        [Fact]
        public void AnalysisOfTheSampleNetworkRunsToSucceededAndItsSummaryHoldsThePayloadIds()
        {
            string payload = SamplePayload();
            // StartAnalysis returns JSON text; its analysisId is used below for polling and for
            // the result.
            string analysisId = (string)JObject.Parse(IDDAClient.StartAnalysis(payload))["analysisId"];
            Assert.False(string.IsNullOrEmpty(analysisId));

            // Polls exactly three times. The expected RUNNING, SUCCEEDED, SUCCEEDED means the
            // first poll must still see the run in progress and later polls a settled status.
            var statuses = Enumerable.Range(0, 3).Select(_ => (string)JObject.Parse(IDDAClient.GetAnalysis(analysisId))["analysis"]["status"]).ToList();
            Assert.Equal(new[] { "RUNNING", "SUCCEEDED", "SUCCEEDED" }, statuses);

            string summaryText = IDDAClient.GetAnalysisResult(analysisId);
            var summary = JObject.Parse(summaryText);
            // The summary reads as the analysis run the page posts back to ApplyAnalysisResult.
            var run = JsonConvert.DeserializeObject<Autodesk_aec_water_payload_idda_results_analysisRun_1_0_0>(summaryText);
            // Deserializing into the typed run must keep every structure result; matching counts
            // show none were dropped.
            Assert.Equal(summary["structureSummaryResults"].Count(), run.StructureSummaryResults.Count);
            // The payload holds one drainage system, so Single() picks it. The summary must then
            // list exactly its connection ids and its structure ids.
            var system = ((JObject)JObject.Parse(payload)["input"]["$value"]["drainageSystems"]).Properties().Single().Value;
            Assert.Equal(Ids(system["connections"]), Ids(summary["connectionSummaryResults"]));
            Assert.Equal(Ids(system["structures"]), Ids(summary["structureSummaryResults"]));
        }

        [Fact]
        public void ValidationOfAConnectionToAMissingStructureFailsWithDetails()
        {
            // Payload("nowhere") ends connection c1 at a structure id that the structures object
            // lacks.
            string validationId = (string)JObject.Parse(IDDAClient.StartValidation(Payload("nowhere")))["validationRunId"];

            JToken validation;
            // Polls with no delay or limit until the status is no longer RUNNING.
            do
            {
                validation = JObject.Parse(IDDAClient.GetValidationResults(validationId))["analysisValidation"];
            } while ((string)validation["status"] == "RUNNING");
            Assert.Equal("FAILED", (string)validation["status"]);

            // The details are fetched by the path the failed validation names. Only
            // drainageNetworks may hold a non-empty errors array; every other section must have
            // none.
            var details = JObject.Parse(IDDAClient.GetValidationResultDetails((string)validation["detail"]["path"]));
            Assert.Equal(new[] { "drainageNetworks" }, details.Properties().Where(p => p.Value["errors"].HasValues).Select(p => p.Name));
        }

        [Fact]
        public void UnknownIdIsAccessDenied()
        {
            // An id the server does not know is reported as SERVICE_CLIENT_UNAVAILABLE with
            // "Access Denied", not as a not-found error.
            var e = Failure(() => IDDAClient.GetAnalysis("no-such-analysis"));
            Assert.Equal((IPCCode.SERVICE_CLIENT_UNAVAILABLE, "Access Denied"), (e.ErrorCode, e.Message));
        }

        [Fact]
        public void StoppedServerIsNetworkOffline()
        {
            // Stopping the server keeps the port, so the client's connection attempt is refused;
            // finally restarts the server for later tests.
            LocalAnalysisService.Stop();
            try
            {
                var e = Failure(() => IDDAClient.StartAnalysis(Payload()));
                Assert.Equal((IPCCode.NETWORK_NOT_AVAILABLE, "Network Offline"), (e.ErrorCode, e.Message));
            }
            finally
            {
                LocalAnalysisService.Start();
            }
        }

        [Fact]
        public void SignedOutIsUnauthorized()
        {
            // With the shared session signed out, the call must fail as UNAUTHORIZED and
            // IsAuthenticated must report false. finally signs back in.
            HostStandIn.HostSession.SignedIn = false;
            try
            {
                var e = Failure(() => IDDAClient.StartValidation(Payload()));
                Assert.Equal((IPCCode.UNAUTHORIZED, "Unauthorized"), (e.ErrorCode, e.Message));
                Assert.False(IDDAClient.IsAuthenticated());
            }
            finally
            {
                HostStandIn.HostSession.SignedIn = true;
            }
        }

        /// <summary>
        /// Each row pairs a raw failure with the code and message it should become. A null code
        /// means the mapping method is expected to return without throwing, as for the timeout row.
        /// </summary>
        public static TheoryData<Exception, IPCCode?, string> Failures => new TheoryData<Exception, IPCCode?, string>
        {
            { new SocketException(), IPCCode.NETWORK_NOT_AVAILABLE, "Network Offline" },
            { new HttpRequestException("401", null, HttpStatusCode.Unauthorized), IPCCode.UNAUTHORIZED, "Unauthorized" },
            { new HttpRequestException("500", null, HttpStatusCode.InternalServerError), IPCCode.SERVER_NOT_AVAILABLE, "Server Unreachable" },
            { new TaskCanceledException("timeout"), null, null },
        };

        [Theory]
        [MemberData(nameof(Failures))]
        public void FailuresMapToCodes(Exception failure, IPCCode? code, string message)
        {
            // HandleCommunicationException is private and static, so it is reached through
            // reflection with a null target.
            var map = typeof(IDDAClient).GetMethod("HandleCommunicationException", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                // A normal return passes only when no code is expected. A failing Assert.Null
                // throws an xUnit exception, not TargetInvocationException, so the catch below
                // does not swallow it.
                map.Invoke(null, new object[] { failure });
                Assert.Null(code);
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps whatever the method throws in TargetInvocationException, and
                // the inner exception must be a CommunicationException with the row's values. For
                // example, a SocketException must become NETWORK_NOT_AVAILABLE with "Network
                // Offline".
                var mapped = Assert.IsType<CommunicationException>(e.InnerException);
                Assert.Equal((code, message), ((IPCCode?)mapped.ErrorCode, mapped.Message));
            }
        }
    }
}
