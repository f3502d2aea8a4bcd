// Stand-in for the cloud drainage analysis service: the six endpoints the client calls (validations, analyses,
// result summary) on 127.0.0.1. It checks the posted payload's references and computes a summary from the payload's
// own elevations; it is not a hydraulic engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AnalysisServiceStandIn
{
    public sealed class AnalysisServer : IDisposable
    {
        // One submitted validation or analysis: the errors found in its payload, its summary, and how often it was read.
        private sealed class Run
        {
            public bool IsAnalysis;
            public JObject Errors;
            public bool Failed;
            public JObject Summary;
            public int Reads;
        }

        // {host}/{service}/{apiVersion}/... ; the service and version parts are whatever the client built.
        private static readonly Regex Route = new Regex(
            @"^/[^/]+/[^/]+/(?<kind>analysis-validations|analyses)/(?<id>[^/]+)(?<rest>/details|/result-summary)?$");

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Run> runs = new Dictionary<string, Run>();
        private readonly Thread loop;

        private AnalysisServer(int port)
        {
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            loop = new Thread(Serve) { IsBackground = true };
            loop.Start();
        }

        public static AnalysisServer Start(int port) => new AnalysisServer(port);

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    var (status, body) = Answer(context.Request);
                    byte[] bytes = Encoding.UTF8.GetBytes(body == null ? "" : body.ToString(Formatting.None));
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json";
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    context.Response.Abort();
                }
            }
        }

        private (int, JToken) Answer(HttpListenerRequest request)
        {
            string authorization = request.Headers["Authorization"];
            // Any non-empty Bearer token passes here and is never checked, whereas a real
            // bearer-token service rejects a token it cannot verify.
            if (authorization == null || !authorization.StartsWith("Bearer ") || authorization.Length == "Bearer ".Length)
            {
                return (401, new JObject { ["message"] = "Unauthorized" });
            }
            Match match = Route.Match(request.Url.AbsolutePath);
            if (!match.Success)
            {
                return (404, null);
            }
            bool isAnalysis = match.Groups["kind"].Value == "analyses";
            string id = match.Groups["id"].Value;
            string rest = match.Groups["rest"].Value;

            if (request.HttpMethod == "POST" && rest == "")
            {
                // POST .../{kind}/{engine}
                string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                JToken input;
                try
                {
                    input = JToken.Parse(text)["input"];
                }
                catch (JsonException)
                {
                    return (400, new JObject { ["message"] = "The body is not JSON" });
                }
                var run = Check(input);
                run.IsAnalysis = isAnalysis;
                string newId = Guid.NewGuid().ToString();
                lock (runs)
                {
                    runs[newId] = run;
                }
                return (201, isAnalysis ? new JObject { ["analysisId"] = newId } : new JObject { ["validationRunId"] = newId });
            }
            if (request.HttpMethod != "GET")
            {
                return (405, null);
            }

            Run found;
            lock (runs)
            {
                if (!runs.TryGetValue(id, out found) || found.IsAnalysis != isAnalysis)
                {
                    return (404, new JObject { ["message"] = $"No {match.Groups["kind"].Value} run {id}" });
                }
                // The first read finds the run still going; every later read finds it finished.
                found.Reads++;
            }
            string status = found.Reads == 1 ? "RUNNING" : found.Failed ? "FAILED" : "SUCCEEDED";

            if (!isAnalysis)
            {
                if (rest == "/details")
                {
                    return (200, found.Errors);
                }
                return (200, new JObject
                {
                    ["analysisValidation"] = new JObject
                    {
                        ["status"] = status,
                        ["detail"] = new JObject { ["path"] = $"/analysis-validations/{id}/details" }
                    }
                });
            }
            if (rest == "/result-summary")
            {
                return status == "SUCCEEDED" ? (200, found.Summary) : (404, new JObject { ["message"] = "No result summary" });
            }
            if (rest == "/details")
            {
                return (404, null);
            }
            var analysis = new JObject { ["status"] = status };
            if (status == "FAILED")
            {
                analysis["failure"] = "ValidationError";
                analysis["validationStatus"] = found.Errors;
                analysis["failureReason"] = found.Errors;
            }
            return (200, new JObject { ["analysis"] = analysis });
        }

        /// <summary>
        /// Validates the payload: it needs a drainage system, and every connection must end at a structure or storm water
        /// control of its own system. A valid payload gets its summary.
        /// </summary>
        private static Run Check(JToken input)
        {
            var schema = new JArray();
            var networks = new JArray();
            var structureResults = new JObject();
            var connectionResults = new JObject();

            var systems = Get(input, "drainageSystems") as JObject;
            if (systems == null || !systems.HasValues)
            {
                schema.Add(Error("JSON failed schema", "The input has no drainage system."));
            }
            foreach (var system in systems?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                var structures = Elements(system.Value, "structures");
                var nodeIds = new HashSet<string>(structures.Keys.Concat(Elements(system.Value, "stormWaterControls").Keys));

                // No flow is computed: the water stands at half the structure's depth and carries no velocity head.
                var gradeLines = new Dictionary<string, double>();
                foreach (var (structureId, structure) in structures)
                {
                    double? invert = (double?)Find(structure, "invertLevel");
                    double? cover = (double?)Find(structure, "coverLevel");
                    double level = invert.HasValue && cover.HasValue ? (invert.Value + cover.Value) / 2 : invert ?? cover ?? 0;
                    gradeLines[structureId] = level;
                    structureResults[structureId] = Summary(structureId, "structure",
                        new JObject { ["hydraulicGradeLine"] = level, ["energyGradeLine"] = level });
                }

                foreach (var (connectionId, connection) in Elements(system.Value, "connections"))
                {
                    string start = (string)Find(Find(connection, "startStructureReference"), "id");
                    string end = (string)Find(Find(connection, "endStructureReference"), "id");
                    if (end == null || !nodeIds.Contains(end))
                    {
                        networks.Add(Error("Missing Reference",
                            $"Connection {connectionId} ends at structure \"{end}\", which is not in the payload.", connectionId));
                        continue;
                    }
                    // The water in a connection is at its invert or at the water level of the structure at that end,
                    // whichever is higher.
                    double up = Level((double?)Find(connection, "upstreamInvertLevel"), start, gradeLines);
                    double down = Level((double?)Find(connection, "downstreamInvertLevel"), end, gradeLines);
                    connectionResults[connectionId] = Summary(connectionId, "connection", new JObject
                    {
                        ["hydraulicGradeLineUpstream"] = up,
                        ["hydraulicGradeLineDownstream"] = down,
                        ["energyGradeLineUpstream"] = up,
                        ["energyGradeLineDownstream"] = down
                    });
                }
            }

            var errors = new JObject
            {
                ["analysisCriteria"] = new JObject { ["errors"] = new JArray() },
                ["drainageNetworks"] = new JObject { ["errors"] = networks },
                ["schema"] = new JObject { ["errors"] = schema }
            };
            bool failed = schema.Count > 0 || networks.Count > 0;
            return new Run
            {
                Errors = errors,
                Failed = failed,
                Summary = failed ? null : new JObject
                {
                    ["connectionSummaryResults"] = connectionResults,
                    ["structureSummaryResults"] = structureResults
                }
            };
        }

        private static double Level(double? invert, string structureId, Dictionary<string, double> gradeLines)
        {
            double? structureLevel = structureId != null && gradeLines.TryGetValue(structureId, out double level) ? level : null;
            if (invert == null && structureLevel == null)
            {
                return 0;
            }
            return Math.Max(invert ?? double.MinValue, structureLevel ?? double.MinValue);
        }

        private static JObject Summary(string id, string kind, JObject values)
        {
            string property = kind == "structure" ? "waterResultSummariesStructure" : "waterResultSummariesConnection";
            return new JObject
            {
                ["id"] = id,
                [property] = new JObject { ["$typeid"] = $"autodesk.aec.water:resultSummaries.{kind}-1.0.0", ["$value"] = values }
            };
        }

        private static JObject Error(string type, string message, string elementId = null)
        {
            var error = new JObject { ["error"] = new JObject { ["type"] = type, ["message"] = message } };
            if (elementId != null)
            {
                error["elementId"] = elementId;
            }
            return error;
        }

        // The payload's element dictionaries, keyed by the element ids.
        private static Dictionary<string, JToken> Elements(JToken system, string name) =>
            (Get(system, name) as JObject)?.Properties().ToDictionary(p => p.Name, p => p.Value) ?? new Dictionary<string, JToken>();

        // A member of an object, or of the "$value" of a {"$typeid", "$value"} wrapper, whatever the letter case.
        private static JToken Get(JToken token, string name)
        {
            var obj = token as JObject;
            if (obj?["$value"] is JObject value)
            {
                obj = value;
            }
            return obj?.GetValue(name, StringComparison.OrdinalIgnoreCase);
        }

        // The first member of that name anywhere below the token.
        private static JToken Find(JToken token, string name) =>
            (token as JContainer)?.Descendants().OfType<JProperty>()
                .FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))?.Value;
    }
}
