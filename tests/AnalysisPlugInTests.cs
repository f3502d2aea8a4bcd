/*
 * Drives the drainage plug-in on the sample drawing in two ways. One types command lines into a
 * CommandHost that loads the plug-in assembly and captures what it prints. The other calls the
 * static callbacks and classes the web page reaches, such as AnalysisCommand, IDDAClient, the
 * report exporter and the telemetry tracker. The constructor points host output at a StringWriter,
 * opens the drawing and creates a temporary folder; Dispose restores console I/O, closes drawings
 * and deletes the folder. Tests that change a HostSession switch restore its default in finally,
 * and tests that need analysis results start the LocalAnalysisService first.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.IDDA.Client;
using Autodesk.Civil.IDDA.Command;
using Autodesk.Civil.IDDA.Data;
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Autodesk.Civil.IDDA.Data.Result;
using Autodesk.Civil.IDDA.Service;
using Autodesk.Civil.IDDA.UI;
using Autodesk.Civil.Internal;
using ClosedXML.Excel;
using HostProgram;
using HostStandIn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static Tests.RainfallLibraryTests;
using Pipe = Autodesk.Civil.DatabaseServices.Pipe;
using Structure = Autodesk.Civil.DatabaseServices.Structure;

/// <summary>
/// The drainage analysis plug-in (IDDA) on the sample drawing: its commands typed into the host program, and the logic
/// beneath its page callbacks through its own classes as the page reaches them.
/// </summary>
[Collection("Host")]
public class AnalysisPlugInTests : IDisposable
{
    /// <summary>
    /// Output accumulates over the whole test, so each TypeIn returns everything printed so far,
    /// including earlier calls.
    /// </summary>
    private readonly StringWriter _output = new StringWriter();
    private readonly Document _document;
    /// <summary>
    /// A new GUID per test instance keeps test folders apart; Dispose deletes the folder with its
    /// contents.
    /// </summary>
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "plugin-" + Guid.NewGuid().ToString("N"));

    public AnalysisPlugInTests()
    {
        HostSession.Output = _output;
        _document = HostSession.OpenDrawing("sample.dwg.json");
        Directory.CreateDirectory(_folder);
    }

    public void Dispose()
    {
        HostSession.Output = Console.Out;
        HostSession.Input = Console.In;
        HostSession.CloseAll();
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Turns a handle from the sample drawing into its ObjectId without creating an entry when none
    /// exists.
    /// </summary>
    private ObjectId Id(long handle) => _document.Database.GetObjectId(false, new Handle(handle), 0);

    /// <summary>The host program with the plug-in loaded, the lines typed in; what the command line shows.</summary>
    private string TypeIn(string input)
    {
        // A new host loads the plug-in on every call, so its load-time output, such as the version
        // message, is printed again each time.
        var host = new CommandHost();
        host.Load(typeof(Autodesk.Civil.IDDA.Main).Assembly);
        host.Run(new StringReader(input));
        return _output.ToString();
    }

    /// <summary>The sample network as the analysis command reads it, from pipe P-1.</summary>
    private DrainageSite ReadNetwork()
    {
        // Reading starts from pipe P-1 (handle 1B0) and collects the network it belongs to.
        // Default analysis criteria are then attached so the site can be mapped to a payload.
        var reader = new DrainageSystemReader();
        reader.clearReader();
        reader.readFromDatabase(Id(0x1B0));
        reader.DS.analysisCriteria = DrainageSiteMapping.convertAnalysisCriteria(new AnalysisCriteria());
        return reader.DS;
    }

    private string PayloadFile()
    {
        var path = Path.Combine(_folder, "input-aps.json");
        // The payload is written to disk because BelretecDrainageAnalyzeFile takes a file path at
        // its prompt.
        File.WriteAllText(path, DrainageSiteMapping.ToApsJsonText(ReadNetwork()));
        return path;
    }

    private static string[] AnalysisIds(string output) =>
        Regex.Matches(output, "\"analysisId\":\"([^\"]+)\"").Select(m => m.Groups[1].Value).ToArray();

    /// <summary>Rainfall library: a known set of two events, a distribution-based set whose storms use an SCS pattern, a custom pattern and an SCS distribution; both selected.</summary>
    private static void RainfallLibrary()
    {
        // Each pattern has two points, 0% rain at time 0 and 100% at time 60.
        object Pattern(string id, int profileType) =>
            new { id, label = id, rainfall = "Percentage", profileType, timeRains = new[] { new { time = 0, rain = 0 }, new { time = 60, rain = 100 } } };
        object Storm(string id, string pattern)
        {
            var storm = new JObject { ["guid"] = "S" + id, ["duration"] = 60, ["runTime"] = 120, ["depth"] = 25.0 };
            // A storm either references a temporal pattern by id or, given null, uses distribution
            // 2 instead. So d1 uses P1, d2 uses P2 and d3 uses the distribution.
            if (pattern != null) storm["temporalPatternRef"] = new JObject { ["objectId"] = new JObject { ["id"] = pattern } };
            else storm["distribution"] = 2;
            return new { id, eventLabel = "Event " + id, stormDetail = new { useInAnalysis = true, stormDetail = storm },
                increaseRainfall = new { useInAnalysis = false, increaseRainfall = new { guid = "I" + id, increaseRainfallValue = 0.0 } } };
        }

        Rainfall("CreateTemporalPatterns", new[] { Pattern("P1", 1), Pattern("P2", 4) });
        Rainfall("CreateRainfallSets", new[]
        {
            KnownSet("K", "Known", KnownEvent("k1", "Event 1"), KnownEvent("k2", "Event 2")),
            new { id = "D", rainfallLabel = "Distribution", rainfallType = "autodesk.aec.water:distributionBasedRainfall-1.0.0",
                rainfallEvents = new[] { Storm("d1", "P1"), Storm("d2", "P2"), Storm("d3", null) } },
        });
        // Both sets are selected through the criteria service, so the report and the waypoint see
        // them.
        AnalysisCriteriaServiceFactory.Create().HandleRequest(JsonConvert.SerializeObject(new { operation = "UpsertRainfallSelection", data = new[] { "K", "D" } }));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheLoadMessageIsPrintedOnlyWithTheStormwaterService(bool stormwater)
    {
        HostSession.StormwaterServices = stormwater;
        try
        {
            TypeIn("");
        }
        finally
        {
            // Restored in finally so later tests run with the service available even if the host
            // run throws.
            HostSession.StormwaterServices = true;
        }

        // The version line is printed only when the stormwater service is present.
        Assert.Equal(stormwater, _output.ToString().Contains("Drainage Integration version"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ThePageIsToldTheSignInStateAndGivenATokenOnlyWhenSignedIn(bool signedIn)
    {
        HostSession.SignedIn = signedIn;
        try
        {
            // Both callbacks take the page's argument string, empty here, and wrap their answer in
            // retValue.
            var status = JObject.Parse(AnalysisCommand.CheckUserStatus(""));
            Assert.Equal(signedIn, (bool)status["retValue"]["isAuthenticated"]);
            Assert.Equal(signedIn, (bool)status["retValue"]["canAnalyze"]);
            // The token's retValue is itself a JSON string and must be parsed again. Its
            // accessToken is a string only when signed in.
            var token = JObject.Parse((string)JObject.Parse(AnalysisCommand.GetAuthToken(""))["retValue"])["accessToken"];
            Assert.Equal(signedIn, token.Type == JTokenType.String);
        }
        finally
        {
            HostSession.SignedIn = true;
        }
    }

    [Fact]
    public void TheValidationResultCountsAreSentAsTelemetry()
    {
        // Each count the page posts becomes a waypoint attribute named "ResultType." plus its key.
        AnalysisCommand.LogAdpValidationResult("{\"Error\":2,\"Warning\":1}");

        // Last takes the most recent waypoint of that name in case earlier calls reached it too.
        var waypoint = AdpWaypoint.ReachedWaypoints.Last(w => w.Name == "CIV3D.DA.ValidationResults");
        Assert.Equal(2, waypoint.Attributes["ResultType.Error"]);
        Assert.Equal(1, waypoint.Attributes["ResultType.Warning"]);
    }

    [Fact]
    public void TheAboutEntryJoinsTheHostsHelpMenu()
    {
        var host = new CommandHost();
        host.Load(typeof(Autodesk.Civil.IDDA.Main).Assembly);
        // The help menu is built before the host runs so that the plug-in has a menu to add its
        // entry to.
        host.BuildHelpMenu();
        try
        {
            host.Run(new StringReader(""));
            var about = Autodesk.Windows.ComponentManager.HelpButton.Items.Single(item => item.Id == "BelretecDrainageAnalysisAboutBox");
            Assert.Equal("_BelretecOpenDrainageAnalysisAboutBox", ((Autodesk.Windows.ApplicationMenuItem)about).CommandParameter);
        }
        finally
        {
            // HelpButton is static, so its items are cleared to keep the entry out of later tests.
            Autodesk.Windows.ComponentManager.HelpButton.Items.Clear();
        }
    }

    [Fact]
    public void DumpModelRefusesANonDrainagePickAndWritesTheWholeNetwork()
    {
        var file = Path.Combine(_folder, "model.json");

        // 1F0 is a line, 1B0 the pipe P-1.
        var output = TypeIn($"BelretecDrainageDumpModel\n1F0\n1B0\n{file}\n");

        // After refusing the line, the command prompts again and accepts the pipe before asking
        // for the file.
        Assert.Contains("This object is not a drainage object", output);
        var network = JObject.Parse(File.ReadAllText(file))["input"]["drainageNetworks"].Single();
        // Picking one pipe still writes the whole network: 6 connections, 4 structures, 4 inflows
        // and 2 stormwater controls.
        Assert.Equal((6, 4, 4, 2), (network["connections"].Count(), network["structures"].Count(), network["inflows"].Count(), network["stormWaterControls"].Count()));
    }

    [Theory]
    [InlineData("BelretecDrainageAnalyzeNetworkNoUI\n1B0\n")]
    [InlineData("BelretecDrainageAnalyzeFile\n{payload}\n")]
    public void AnAnalysisIsStartedAndItsIdPrinted(string input)
    {
        // The local service answers the client's analysis requests in place of a remote one.
        Tests.LocalAnalysisService.Start();

        // The placeholder is only present in the file case; there the payload file is written and
        // its path typed in. The picked-pipe input passes through unchanged.
        var output = TypeIn(input.Replace("{payload}", input.Contains("{payload}") ? PayloadFile() : ""));

        Assert.True(Guid.TryParse(Assert.Single(AnalysisIds(output)), out _));
    }

    [Fact]
    public void TheStatusAndResultOfAnAnalysisArePrintedAndTheResultDumped()
    {
        Tests.LocalAnalysisService.Start();
        // Output from this first call stays in _output, so the next TypeIn result contains it as
        // well.
        var id = AnalysisIds(TypeIn($"BelretecDrainageAnalyzeFile\n{PayloadFile()}\n")).Single();
        var file = Path.Combine(_folder, "result.json");

        // The status is asked twice, and Contains needs only one answer to read SUCCEEDED. The
        // result is then printed and dumped to the file.
        var output = TypeIn($"BelretecDrainageGetAnalysisStatus\n{id}\nBelretecDrainageGetAnalysisStatus\n{id}\n" +
            $"BelretecDrainageGetAnalysisResult\n{id}\nBelretecDrainageDumpAnalysisResult\n{id}\n{file}\n");

        Assert.Contains("{\"analysis\":{\"status\":\"SUCCEEDED\"}}", output);
        var summary = JObject.Parse(File.ReadAllText(file));
        // The printed result matches the dumped file in compact form.
        Assert.Contains(summary.ToString(Formatting.None), output);
        Assert.Equal((6, 4), (summary["connectionSummaryResults"].Count(), summary["structureSummaryResults"].Count()));
    }

    [Theory]
    [InlineData("fr-FR", "Locale Updated: fr-FR")]
    [InlineData("@@", "Unknown locale: @@")]
    public void OverrideLanguageSetsTheLocaleOrFailsOnAnUnknownName(string locale, string answer)
    {
        // The command changes the thread's cultures, so they are saved here and put back in
        // finally.
        var (culture, uiCulture) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
        string current;
        try
        {
            TypeIn($"BelretecOverrideLanguage\n{locale}\n");
            current = CultureInfo.CurrentUICulture.Name;
        }
        finally
        {
            (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (culture, uiCulture);
            // Default cultures for new threads are cleared, and the plug-in's resource class has
            // its cached Culture reset through reflection, so later tests read default strings.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = null;
            typeof(Autodesk.Civil.IDDA.Main).Assembly.GetType("Autodesk.Civil.IDDA.Resources.Resources")
                .GetProperty("Culture", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        Assert.Contains(answer, _output.ToString());
        // An unknown name leaves the UI culture as it was before the command.
        Assert.Equal(locale == "fr-FR" ? "fr-FR" : uiCulture.Name, current);
    }

    [Fact]
    public void ApplyAnalysisResultWritesTheGradeLinesOfTheResultSummaryIntoThePipesAndStructures()
    {
        Tests.LocalAnalysisService.Start();
        var site = ReadNetwork();
        // The analysis is started through the client directly with the same payload the commands
        // would send.
        var id = JObject.Parse(IDDAClient.StartAnalysis(DrainageSiteMapping.ToApsJsonText(site)))["analysisId"].ToString();
        // Polls at most ten times, with no wait between polls, until the status reads SUCCEEDED.
        for (int poll = 0; poll < 10 && !IDDAClient.GetAnalysis(id).Contains("SUCCEEDED"); poll++) { }
        // The summary as the analysis service code reads it and hands it to the page, which posts it back.
        var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, Converters = { new ErrorConverter() } };
        // Deserializing into ApsAnalysisResult with nulls ignored, then serializing again, gives
        // the summary in the shape the page posts back.
        var summary = JsonConvert.SerializeObject(JsonConvert.DeserializeObject<ApsAnalysisResult>(IDDAClient.GetAnalysisResult(id), settings));

        // retCode 0 means every result entry was written.
        Assert.Equal("{\"retCode\":0}", AnalysisCommand.ApplyAnalysisResult(summary));

        var results = JObject.Parse(summary);
        using var transaction = _document.Database.TransactionManager.StartTransaction();
        var pipe = (Pipe)transaction.GetObject(Id(0x1B0), OpenMode.ForRead);
        // Summary entries are keyed by each object's GUID, and the figures sit under "$value".
        var pipeResult = results["connectionSummaryResults"][DrainageSystemReader.getGuidFromObject(pipe.ObjectId)]["waterResultSummariesConnection"]["$value"];
        // A pipe takes the upstream hydraulic grade line and the downstream energy grade line.
        Assert.Equal(((double)pipeResult["hydraulicGradeLineUpstream"], (double)pipeResult["energyGradeLineDownstream"]), (pipe.HydraulicGradeLineUp, pipe.EnergyGradeLineDown));
        var structure = (Structure)transaction.GetObject(Id(0x1A1), OpenMode.ForRead);
        var structureResult = results["structureSummaryResults"][DrainageSystemReader.getGuidFromObject(structure.ObjectId)]["waterResultSummariesStructure"]["$value"];
        Assert.Equal(((double)structureResult["hydraulicGradeLine"], (double)structureResult["energyGradeLine"]), (structure.HydraulicGradeLine, structure.EnergyGradeLine));
        // A non-zero value shows that the structure was really written, not left at a default of
        // zero.
        Assert.NotEqual(0, structure.HydraulicGradeLine);
    }

    [Fact]
    public void ApplyAnalysisResultReleasesTheDocumentLockWhenAResultEntryFails()
    {
        // A null entry makes the apply step throw.
        Assert.ThrowsAny<Exception>(() => AnalysisCommand.ApplyAnalysisResult("{\"connectionSummaryResults\":{\"P-1\":null}}"));

        // A lock count of 0 after the exception shows that the document lock taken for writing was
        // released on failure.
        Assert.Equal(0, _document.LockCount);
    }

    [Fact]
    public void AnEmptyPayloadToApplyAnalysisResultIsAnError()
    {
        // An empty payload returns the error code as JSON instead of throwing.
        Assert.Equal($"{{\"retCode\":{(int)IPCCode.ErrorMissingHTMLArgument}}}", AnalysisCommand.ApplyAnalysisResult(""));
    }

    [Fact]
    public void TheSummaryReportHasOneWorkbookPerEventWithCriteriaInputAndResults()
    {
        RainfallLibrary();
        // The report covers all three option sets for event "Sk1" of set "K", plus an extra sheet
        // of structure results with its own field order and headers.
        var payload = JsonConvert.SerializeObject(new
        {
            exportPaths = new { folderName = "Report", folderPath = _folder },
            exportOptionsSelection = new { analysisCriteria = true, inputData = true, analysisResults = true },
            resultExportData = new[]
            {
                new
                {
                    structures = new
                    {
                        name = "Structure results",
                        result = new[] { new { name = "MH-1", hydraulicGradeLine = 51.0 } },
                        settings = new { orderedFields = new[] { "name", "hydraulicGradeLine" } },
                        columnHeaders = new { name = "Name", hydraulicGradeLine = "HGL (m)" },
                    },
                    rainfallEventInfo = new { rainfallId = "K", rainfallLabel = "Known", eventId = "Sk1", eventLabel = "Event 1" },
                },
            },
        });
        Directory.CreateDirectory(Path.Combine(_folder, "Report"));

        var result = AnalysisReportExporter.ExportResultSummaryReport(payload, DrainageSiteMapping.ConvertToAPSJsonPayload(ReadNetwork()).Value);

        // A folder of that name exists already, so the report goes beside it.
        Assert.Equal((true, "Report (1)"), (result.success, result.folderName));
        // The workbook name joins the drawing name, the rainfall label and the event label with
        // underscores.
        using var workbook = new XLWorkbook(Path.Combine(_folder, "Report (1)", "sample.dwg_Known_Event 1.xlsx"));
        var sheets = workbook.Worksheets.Select(s => s.Name).ToList();
        // Sheet names come from the data assembly's resources, so the test reads the same strings
        // rather than fixed text.
        var text = new System.Resources.ResourceManager("Autodesk.Civil.IDDA.Data.Resources.Resources", typeof(DrainageSite).Assembly);
        Assert.Equal(text.GetString("EXPORT_AC_HEADER"), sheets.First());
        Assert.Contains(text.GetString("EXPORT_CONNECTIONS_HEADER"), sheets);
        // The criteria sheet comes first, the connections sheet appears somewhere, and the extra
        // result sheet comes last.
        Assert.Equal("Structure results", sheets.Last());
    }

    [Fact]
    public void TheAnalysisCommandWaypointCountsTheNetworkAndTheSelectedRainfalls()
    {
        RainfallLibrary();

        // The waypoint counts both the network and the rainfall sets selected in the drawing.
        AdpTracking.TrackAnalysisObjects(ReadNetwork());

        var waypoint = AdpWaypoint.ReachedWaypoints.Last(w => w.Name == "CIV3D.DA.AnalysisCommand");
        var counts = new[] { "Connections", "Structures", "Inflows", "StormWaterControls", "KnownRainfall", "KnownRainfall.Storms", "KnownRainfall.Storms.TimeDepth",
            "DBR", "DBR.Storms.SCS", "DBR.Storms.Custom", "Inflows.Scs", "Inflows.Toc", "Inflows.Sbuh", "Inflows.Swmm" }
            .Select(name => (int)waypoint.Attributes[name + ".Count"]);
        // The network gives 6, 4, 4 and 2. The library has one known set with 2 storms and one
        // distribution-based set, whose storms count 1 SCS and 1 custom. The sample inflows count
        // one of each hydrograph method.
        Assert.Equal(new[] { 6, 4, 4, 2, 1, 2, 4, 1, 1, 1, 1, 1, 1, 1 }, counts);
    }

    [Fact]
    public void TheAnalysisWindowClosedByThePageReadsNotVisibleAndClosesAgainQuietly()
    {
        AnalysisWindow.Open();
        Assert.True(AnalysisWindow.Visible);

        // The page's close callback takes an empty argument and hides the window; Destroy
        // afterwards must not throw.
        AnalysisCommand.CloseWindow("");

        Assert.False(AnalysisWindow.Visible);
        AnalysisWindow.Destroy();
    }

    [Fact]
    public void StopMonitoringEndsTheHealthCheckPolling()
    {
        // Once stopped, a later StartMonitoring returns a task that ends at once. Wait(1000) is
        // true only if it ends within a second.
        NetworkMonitor.StopMonitoring();

        // Stopped first, the polling ends before it sends any health check.
        Assert.True(NetworkMonitor.StartMonitoring(System.Threading.CancellationToken.None).Wait(1000));
    }

    [Fact]
    public void ZoomToObjectCentresTheViewOnThePipeWithTwiceItsSizeAndAMargin()
    {
        // P-1 runs from (60, 230) to (100, 200).
        ObjectNavigator.ZoomToObject(Id(0x1B0));

        var view = _document.Editor.CurrentView;
        // The centre is the pipe's midpoint, (80, 215). The pipe spans 40 by 30, which doubled is
        // 80 by 60; adding a margin of 50 gives 130 by 110.
        Assert.Equal((80.0, 215.0, 130.0, 110.0), (view.CenterPoint.X, view.CenterPoint.Y, view.Width, view.Height));
    }
}
