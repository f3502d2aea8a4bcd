/*
 * Reads the sample drawing's drainage network through DrainageSystemReader and checks the models
 * it builds. It also checks the two outgoing JSON forms: GetServiceInput, and the id-keyed payload
 * from DrainageSiteMapping. Each test instance opens the sample drawing in a field initializer and
 * clears the reader. Dispose clears it again and closes every drawing, so edits such as a bypass
 * target stay within one test. Read picks one element by handle and expects exactly one network
 * back. Named finds a model by name across all of the network's models.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.IDDA.Data;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using HostStandIn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>Reading the sample drawing's drainage system and turning it into the service's input.</summary>
public class DrainageSystemReaderTests : IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor body, so the drawing is already open when the
    /// reader is cleared.
    /// </summary>
    private readonly Database _database = HostSession.OpenDrawing("sample.dwg.json").Database;
    private readonly DrainageSystemReader _reader = new DrainageSystemReader();

    public DrainageSystemReaderTests()
    {
        // Cleared first so the test sees only what it reads itself.
        _reader.clearReader();
    }

    public void Dispose()
    {
        _reader.clearReader();
        HostSession.CloseAll();
    }

    private ObjectId Id(long handle) => _database.GetObjectId(false, new Handle(handle), 0);

    private DrainageNetwork Read(long handle)
    {
        _reader.readFromDatabase(Id(handle));
        // Fails unless the read produced exactly one network.
        return Assert.Single(_reader.DS.drainageNetworks);
    }

    private static T Named<T>(DrainageNetwork network, string name) where T : BaseModel =>
        (T)network.getAllModels().Single(m => m.name == name);

    [Fact]
    public void ReadingTheNetworkPickedByAPipeGivesEveryElementInServiceUnits()
    {
        var network = Read(0x1B0);

        // Names are sorted because the reader's order is not part of what is checked.
        Assert.Equal(new[] { "CH-1", "P-1", "P-2", "P-3", "P-4", "P-5" }, network.connections.Select(c => c.name).OrderBy(n => n));
        Assert.Equal(new[] { "IN-1", "MH-1", "MH-2", "OF-1" }, network.structures.Select(s => s.name).OrderBy(n => n));
        Assert.Equal(4, network.inflows.Count);
        Assert.Equal(new[] { "PD-1", "UG-1" }, network.stormWaterControls.Select(s => s.name).OrderBy(n => n));

        // Each kind is read as its model (Named casts): pipe, channel, inlet, structure, catchment, pond, tank.
        var p1 = Named<Connection>(network, "P-1");
        Assert.Equal((300.0, 50.0, 50.6, 50.2), (((CircularCrossSection)p1.crossSection).diameter, p1.length, p1.usil, p1.dsil));
        // A connection's start refers to the structure's guid, not to its name.
        Assert.Equal(Named<BaseModel>(network, "IN-1").guid, p1.startStructure);
        // P-3 has no end structure: it flows into the pond.
        Assert.Equal(Named<BaseModel>(network, "PD-1").guid, Named<Connection>(network, "P-3").endStructure);
        var p5 = (RectangularCrossSection)Named<Connection>(network, "P-5").crossSection;
        Assert.Equal((600.0, 400.0), (p5.width, p5.height));
        var channel = (RectangularCrossSection)Named<Channel>(network, "CH-1").crossSection;
        Assert.Equal((1000.0, 800.0, 3.0), (channel.width, channel.height, channel.sideSlope));

        // The third argument is decimal precision, so these values compare to nine decimal places.
        Assert.Equal(0.012, Named<Inflow>(network, "CA-1 (SCS)").area, 9);
        Assert.Equal(13.32, ((SCSRunoffDetails)Named<Inflow>(network, "CA-1 (SCS)").runOffDetails).toc, 9);
        Assert.Equal(900.0, ((TOCRunoffDetails)Named<Inflow>(network, "CA-2 (TOC)").runOffDetails).timeOfConcentration, 9);
        var swmm = (SWMMRunoffDetails)Named<Inflow>(network, "CA-3 (SWMM)").runOffDetails;
        Assert.Equal(5.0, swmm.perviousDepressionDepth, 9);
        Assert.Equal(SWMMRunoffDetails.InternalRouting.ToPervious, swmm.internalRouting);
        Assert.IsType<SBUHRunoffDetails>(Named<Inflow>(network, "CA-4 (SBUH)").runOffDetails);

        // The ! only silences nullable warnings; a missing hec22 would fail on the next line with
        // NullReferenceException.
        var hec22 = Named<Manhole>(network, "IN-1").hec22!;
        Assert.Equal(50.0, hec22.depression, 9);
        // The drawing's grade 0.02 goes to the service as 1:50.
        Assert.Equal(50.0, hec22.longSlope, 9);
        var pond = Named<Pond>(network, "PD-1");
        // Five depth-area-volume rows, the last of which carries the full volume 1222.5.
        Assert.Equal((5, 1222.5, "Rectangular"), (pond.depthAreaVolumes.Count, pond.depthAreaVolumes.Last().volume, pond.perimeterType));
        // The weir drawn to the channel, and the outlet every control gets for a channel starting at it.
        Assert.Equal(new[] { "Orifice", "Weir", "FreeDischarge" }, pond.outletDetails!.Select(o => o.flowControl.type));
        // The second outlet, the weir, refers to CH-1 by guid.
        Assert.Equal(Named<BaseModel>(network, "CH-1").guid, pond.outletDetails![1].connectedItemGUID);
        Assert.Equal(3, Named<UndergroundStorage>(network, "UG-1").depthAreaVolumes.Count);
    }

    [Theory]
    [InlineData("OF-1", true)]
    [InlineData("MH-1", false)]
    public void OnlyTheEndingStructureIsAnOutfall(string name, bool outfall)
    {
        // Only the structure at the network's end gets an outfall detail; an intermediate manhole
        // has none.
        var structure = Named<BaseStructure>(Read(0x1B0), name);
        Assert.Equal(outfall, structure.outfallDetail != null);
    }

    [Theory]
    [InlineData(0x1A3)] // outfall structure
    [InlineData(0x1C2)] // catchment
    [InlineData(0x1D1)] // underground storage
    [InlineData(0x1E0)] // channel
    public void AnyPickedElementReadsTheWholeNetwork(long handle)
    {
        // The sum 6 connections, 4 structures, 4 inflows and 2 storm-water controls gives 16, and
        // every picked element must yield that whole set.
        Assert.Equal(16, Read(handle).getAllModels().Count);
    }

    [Fact]
    public void APickNotConnectedToTheReadNetworkIsRefused()
    {
        // A null object id reads no network at all.
        _reader.readFromDatabase(ObjectId.Null);
        Assert.Empty(_reader.DS.drainageNetworks);

        // The same network in a second drawing, which becomes the active one, is read.
        var active = HostSession.OpenDrawing("sample.dwg.json").Database;
        _reader.readFromDatabase(active.GetObjectId(false, new Handle(0x1B0), 0));
        using (_database.TransactionManager.StartTransaction())
        {
            // Each check runs inside a transaction on the database it asks about. The same handle
            // in the first drawing is refused because the read network came from the active
            // drawing.
            Assert.False(_reader.isConnectedToNetwork(Id(0x1B0)));
        }
        using (active.TransactionManager.StartTransaction())
        {
            Assert.True(_reader.isConnectedToNetwork(active.GetObjectId(false, new Handle(0x1C0), 0)));
        }
        // An unknown guid maps to ObjectId.Null rather than throwing.
        Assert.Equal(ObjectId.Null, DrainageSystemReader.getObjectFromGuid("unknown"));
    }

    [Fact]
    public void ServiceInputIsTheInternalModelUnderInput()
    {
        Read(0x1B0);
        // GetServiceInput puts the internal model under "input", with drainageNetworks as an
        // array, unlike the payload form keyed by id.
        var network = JObject.Parse(_reader.DS.GetServiceInput())["input"]!["drainageNetworks"]![0]!;
        Assert.Equal(6, network["connections"]!.Count());
        Assert.Equal(300.0, (double)network["connections"]!.Single(c => (string)c["name"]! == "P-1")["crossSection"]!["diameter"]!);
        // The indexer returns null only for an absent key, so a connection must carry no oid key
        // at all.
        Assert.Null(network["connections"]![0]!["oid"]);
    }

    [Fact]
    public void ApsPayloadKeysTheDrainageSystemByElementIdsAndCarriesTheCriteria()
    {
        var network = Read(0x1B0);
        _reader.DS.analysisCriteria = DrainageSiteMapping.convertAnalysisCriteria(new Autodesk.Civil.IDDA.Data.AnalysisCriteria.AnalysisCriteria());
        // Two rainfall sets in the drawing's library; only the selected one is sent.
        Tests.RainfallLibraryTests.Rainfall("CreateRainfallSets", new[] {
            Tests.RainfallLibraryTests.KnownSet("A", "Set A", Tests.RainfallLibraryTests.KnownEvent("e1", "Event 1")),
            Tests.RainfallLibraryTests.KnownSet("B", "Set B") });
        // Selecting set A alone is what limits the payload to Set A.
        Autodesk.Civil.IDDA.Data.AnalysisCriteria.AnalysisCriteriaRepositoryFactory.Create().UpsertRainfallSelection(new[] { "A" });

        var input = JObject.Parse(DrainageSiteMapping.ToApsJsonText(_reader.DS))["input"]!;
        Assert.Equal("autodesk.aec.water:payload.idda.input-1.0.1", (string)input["$typeid"]!);
        // Systems are keyed by the network's guid, and connections by each connection's guid.
        var system = input["$value"]!["drainageSystems"]![network.guid]!;
        Assert.Equal(network.connections.Select(c => c.guid).OrderBy(g => g), ((JObject)system["connections"]!).Properties().Select(p => p.Name).OrderBy(g => g));
        var manhole = system["structures"]![Named<BaseModel>(network, "IN-1").guid]!["waterStructure"]!;
        Assert.Equal("autodesk.aec.water:component.manhole-1.0.0", (string)manhole["$typeid"]!);
        Assert.Equal("autodesk.aec.water:runoffDetails.swmm.horton-1.0.0",
            (string)system["inflows"]![Named<BaseModel>(network, "CA-3 (SWMM)").guid]!["waterInflow"]!["$value"]!["runOffDetails"]!["$value"]!["infiltrationMethod"]!["$typeid"]!);
        Assert.Equal("autodesk.aec.water:component.tank-1.0.0",
            (string)system["stormWaterControls"]![Named<BaseModel>(network, "UG-1").guid]!["waterStormWaterControl"]!["$typeid"]!);
        var criteria = input["$value"]!["analysisCriteria"]!;
        Assert.Equal(_reader.DS.analysisCriteria.Id, (string)criteria["id"]!);
        Assert.Equal(1.0, (double)criteria["waterAnalysisCriteria"]!["outputInterval"]!);
        var rainfall = Assert.Single(criteria["waterAnalysisCriteria"]!["rainfalls"]!);
        Assert.Equal("autodesk.aec.water:rainfall.knownRainfall-1.0.0", (string)rainfall["$typeid"]!);
        // The rainfall's label is the set name, and 5.5 is the depth of the second time-depth row
        // of its first storm.
        Assert.Equal(("Set A", 5.5), ((string)rainfall["$value"]!["label"]!, (double)rainfall["$value"]!["stormDetails"]![0]!["timeDepths"]![1]!["depth"]!));
    }

    [Fact]
    public void AnInletBypassIsSentToADummyNode()
    {
        using (var transaction = _database.TransactionManager.StartTransaction())
        {
            ((Autodesk.Civil.DatabaseServices.Structure)transaction.GetObject(Id(0x1A1), OpenMode.ForWrite)).BypassTarget = Id(0x1A2);
            transaction.Commit();
        }
        var network = Read(0x1B0);

        var system = JObject.Parse(DrainageSiteMapping.ToApsJsonText(_reader.DS))["input"]!["$value"]!["drainageSystems"]![network.guid]!;
        // The payload gains a structure keyed BypassDummyNode, and IN-1's hec22 bypass reference
        // names a connection that ends there.
        Assert.NotNull(system["structures"]!["BypassDummyNode"]);
        var bypass = (string)system["structures"]![Named<BaseModel>(network, "IN-1").guid]!["waterStructure"]!["$value"]!["hec22"]!["bypassConnectedItemReference"]!["objectId"]!["id"]!;
        var connection = system["connections"]![bypass]!["waterConnection"]!;
        Assert.Equal("autodesk.aec.water:component.connection-1.0.0", (string)connection["$typeid"]!);
        Assert.Equal("BypassDummyNode", (string)connection["$value"]!["endStructureReference"]!["objectId"]!["id"]!);
    }

    // The model's converter reads back what it writes: the type id and the value go out under their JSON names. A member
    // that is not set is written as null, and a null is read as null.
    [Fact]
    public void TheInfoObjConverterReadsBackWhatItWrites()
    {
        var network = Read(0x1B0);
        var converter = new InfoObj_base_Converter();
        var serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { converter } });
        string Write(object value)
        {
            var text = new StringWriter();
            // Write calls the converter's WriteJson directly rather than through the serializer,
            // so the converter itself is what is tested.
            converter.WriteJson(new JsonTextWriter(text), value, serializer);
            return text.ToString();
        }
        var system = DrainageSiteMapping.ConvertToAPSJsonPayload(_reader.DS).Value.DrainageSystems[network.guid];
        var pond = system.StormWaterControls[Named<BaseModel>(network, "PD-1").guid].WaterStormWaterControl;

        var back = JsonConvert.DeserializeObject<Water_stormWaterControl_infoObj_base>(Write(pond), converter);

        // Round-trip equality is judged by serializing both objects with default settings and
        // comparing the text.
        Assert.Equal(JsonConvert.SerializeObject(pond), JsonConvert.SerializeObject(back));
        Assert.Null(JsonConvert.DeserializeObject<Water_stormWaterControl_infoObj_base>("null", converter));
        // A pond info object whose Value is null still writes a "$value" key, holding JSON null.
        Assert.Equal(JValue.CreateNull(), JObject.Parse(Write(new Autodesk_aec_water_component_pond_1_0_1_infoObj { Value = null }))["$value"]);
    }
}
