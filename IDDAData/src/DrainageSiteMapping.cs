/*
 * Converts a DrainageSite model into the input payload of a water analysis service and can
 * serialize it as JSON under a single "input" key. ConvertToAPSJsonPayload walks each drainage
 * network, turning its connections, structures, inflows and storm-water controls into GUID-keyed
 * dictionaries on a new drainage system. It then adds a dummy bypass node for inlets with a bypass
 * target, and attaches analysis criteria, temporal patterns and rainfall sets read from
 * repositories built by factories. The private converters share no fields; they fill the payload
 * dictionaries passed to them in place. Order matters: createBypassConnections must run after
 * structures and connections are converted, because it reads the converted manholes' Hec22 data
 * and adds to the converted connections.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Autodesk.Civil.IDDA.Data.RainfallManagement;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;

namespace Autodesk.Civil.IDDA.Data
{
    /// <summary>
    /// Every member is static and the class holds no fields, so each conversion builds a fresh
    /// payload and nothing carries over between calls except what the repositories return.
    /// </summary>
    [SuppressMessage("Major Code Smell", "S1126:Replace this if-then-else flow with a single return statement", Justification = "<Pending>")]
    [SuppressMessage("Design", "MA0051:Method is too long", Justification = "<Pending>")]
    [SuppressMessage("Minor Code Smell", "S1066:Mergeable \"if\" statements should be combined", Justification = "<Pending>")]
    [SuppressMessage("Minor Code Smell", "S2971:\\\"LINQ expressions should be simplified\\\"", Justification = "<Pending>")]
    public class DrainageSiteMapping
    {

        /// <summary>
        /// Wraps the payload in a one-entry dictionary so the JSON root is an object whose only
        /// property is "input". NullValueHandling.Ignore drops every null property, so a null
        /// TemporalPatterns, a missing point or an unset Hec22 disappears from the text instead of
        /// being written as null.
        /// </summary>
        public static string ToApsJsonText(DrainageSite drainageSite)
        {

            // The payload is fully built, including repository reads, before any serialization
            // starts; an exception in conversion means no text is produced.
            var jsonPayload = ConvertToAPSJsonPayload(drainageSite);

            var topClass = new Dictionary<string, InputTopClass>() { { "input", jsonPayload } };

            var serializerSettings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };

            return JsonConvert.SerializeObject(topClass, serializerSettings);

        }
        /// <summary>
        /// Builds the payload in a fixed order: drainage systems first, then analysis criteria,
        /// then temporal patterns, then rainfalls. The criteria object is taken from the site as is
        /// and then extended, so drainageSite.analysisCriteria must be non-null or the
        /// WaterAnalysisCriteria accesses below throw a NullReferenceException.
        /// </summary>
        public static InputTopClass ConvertToAPSJsonPayload(DrainageSite drainageSite)
        {

            var APSJsonTopClass = new InputTopClass();
            // The code fills the Value instance that the new InputTopClass already holds instead
            // of assigning one, so the payload depends on that instance existing after
            // construction.
            var APSJsonInput = APSJsonTopClass.Value;
            APSJsonInput.Name = "IDDA input json";

            // Each network becomes one entry in DrainageSystems keyed by the network GUID; see
            // convertDrainageNetworks for the per-network order.
            convertDrainageNetworks(drainageSite.drainageNetworks, APSJsonInput.DrainageSystems);

            // analysis criteria
            APSJsonInput.AnalysisCriteria = drainageSite.analysisCriteria;

            // analysis criteria > rainfall and temporal patterns
            var rainfallRepository = RainfallRepositoryFactory.Create();
            // Both repositories are created anew on every call, so the patterns and rainfall sets
            // always reflect the repository contents at the time of conversion.
            var analysisCriteriaRepository = AnalysisCriteriaRepositoryFactory.Create();

            //Get all temporal pattern and set them to input
            var allTemporalPatterns = rainfallRepository.GetAllTemporalPatterns();
            // Keys the patterns by their id and copies only timeRains and profileType.
            // ToDictionary throws an ArgumentException if two patterns share an id, which aborts
            // the whole conversion.
            var apsTemporalPatterns = allTemporalPatterns.ToDictionary(temporalPattern => temporalPattern.id, temporalPattern =>
                new Autodesk_aec_water_distributionBasedRainfallTemporalPattern_1_0_0()
                {
                    TimeRains = temporalPattern.timeRains,
                    ProfileType = temporalPattern.profileType
                });
            // An empty dictionary is replaced by null so that, with NullValueHandling.Ignore in
            // ToApsJsonText, the property is left out of the JSON entirely rather than written as
            // an empty object. For example, a repository with no patterns yields no
            // temporal-pattern property at all.
            if (apsTemporalPatterns.Count > 0)
            {
                APSJsonInput.AnalysisCriteria.WaterAnalysisCriteria.TemporalPatterns = apsTemporalPatterns;
            }
            else
            {
                APSJsonInput.AnalysisCriteria.WaterAnalysisCriteria.TemporalPatterns = null;
            }

            // The selection stored in the analysis-criteria repository decides which rainfall sets
            // the rainfall repository returns; the sets are not filtered again here.
            var rainfallSelection = analysisCriteriaRepository.GetRainfallSelection();
            var allRainfallSets = rainfallRepository.GetRainfallSets(rainfallSelection);

            // Any rainfall set with an unrecognised type makes parseRainfalls throw, so an invalid
            // set fails the whole payload rather than being skipped.
            APSJsonInput.AnalysisCriteria.WaterAnalysisCriteria.Rainfalls = parseRainfalls(allRainfallSets);

            return APSJsonTopClass;
        }

        /// <summary>
        /// Dispatches each rainfall set on its type string and keeps the input order in the result.
        /// Both known-rainfall type strings go to parseKnownRainfall, the distribution-based string
        /// goes to parseDistributionBasedRainfall, and any other value, including null (a switch on
        /// a null string falls to default), throws NotSupportedException. An empty input gives an
        /// empty list.
        /// </summary>
        private static List<Autodesk_aec_water_baseRainfall_1_0_0_infoObj> parseRainfalls(IEnumerable<RainfallSetOutput> RainfallSetOutputs)
        {
            var returnVal = new List<Autodesk_aec_water_baseRainfall_1_0_0_infoObj>();
            // ToList materialises the sequence once, so a lazily evaluated repository query is
            // enumerated a single time.
            foreach (var currentRainfallSetOutput in RainfallSetOutputs.ToList())
            {
                switch (currentRainfallSetOutput.rainfallType)
                {
                    // The matching is exact and case-sensitive, so a type string differing only in
                    // case falls to default and throws.
                    case "autodesk.aec.water:rainfall.knownRainfall-1.0.0":
                        {
                            returnVal.Add(parseKnownRainfall(currentRainfallSetOutput));
                            break;
                        }
                    case "autodesk.aec.water:rainfall.knownRainfall.rainfall-1.0.0":
                        {
                            returnVal.Add(parseKnownRainfall(currentRainfallSetOutput));
                            break;
                        }
                    case "autodesk.aec.water:distributionBasedRainfall-1.0.0":
                        {
                            returnVal.Add(parseDistributionBasedRainfall(currentRainfallSetOutput));
                            break;
                        }
                    default:
                        {
                            throw new NotSupportedException("Invalid rainfall");
                        }

                }
            }

            return returnVal;
        }
        /// <summary>
        /// Builds a known-rainfall entry whose Guid and VersionGUID both take the set id, so the
        /// two are always equal in the payload.
        /// </summary>
        private static Autodesk_aec_water_rainfall_knownRainfall_1_0_0_infoObj parseKnownRainfall(RainfallSetOutput rainfallSetOutput)
        {
            var returnVal = new Autodesk_aec_water_rainfall_knownRainfall_1_0_0_infoObj();

            var knownRainfall = new Autodesk_aec_water_rainfall_knownRainfall_1_0_0()
            {
                Guid = rainfallSetOutput.id,
                VersionGUID = rainfallSetOutput.id,
                Label = rainfallSetOutput.rainfallLabel,
            };
            // DistinctBy keeps the first event for each distinct stormDetail (by that type's
            // equality), then the filter keeps only details marked useInAnalysis whose inner
            // detail is a known-storm detail. Example: events A and B share detail D1 with
            // useInAnalysis true, and event C has D2 with useInAnalysis false; the result holds
            // only D1's inner detail.
            knownRainfall.StormDetails = rainfallSetOutput.rainfallEvents
                .DistinctBy(x => x.stormDetail)
                .Where(x => x.stormDetail.useInAnalysis && x.stormDetail.stormDetail is Autodesk_aec_water_rainfall_knownRainfall_knownStormDetail_1_0_0)
                .Select(x => x.stormDetail.stormDetail as Autodesk_aec_water_rainfall_knownRainfall_knownStormDetail_1_0_0)
                .Where(x => x != null)
                .ToList();

            // Every entry gets exactly one increase-rainfall record with value 0.0 and a fresh
            // random GUID, so two conversions of the same site produce different GUIDs here and
            // the output is not byte-for-byte repeatable.
            var increaseRainfalls = new List<Autodesk_aec_water_rainfall_increaseRainfall_1_0_0>(1)
            {
                new Autodesk_aec_water_rainfall_increaseRainfall_1_0_0()
                {
                    Guid = Guid.NewGuid().ToString(),
                    IncreaseRainfallValue = 0.0
                }
            };
            knownRainfall.IncreaseRainfalls = increaseRainfalls;

            returnVal.Value = knownRainfall;

            return returnVal;
        }
        /// <summary>
        /// Mirrors parseKnownRainfall for distribution-based sets: the same id is used for Guid and
        /// VersionGUID, and the same single zero increase-rainfall record is added. The temporal
        /// patterns these storms use are attached separately at the criteria level in
        /// ConvertToAPSJsonPayload.
        /// </summary>
        private static Autodesk_aec_water_distributionBasedRainfall_1_0_0_infoObj parseDistributionBasedRainfall(RainfallSetOutput rainfallSetOutput)
        {
            var returnVal = new Autodesk_aec_water_distributionBasedRainfall_1_0_0_infoObj();

            var distributionBasedRainfall = new Autodesk_aec_water_distributionBasedRainfall_1_0_0()
            {
                Guid = rainfallSetOutput.id,
                VersionGUID = rainfallSetOutput.id,
                Label = rainfallSetOutput.rainfallLabel,
            };
            // Only details of the distribution-based storm type pass the filter, so a known-storm
            // detail inside a distribution-based set is dropped without error.
            distributionBasedRainfall.StormDetails = rainfallSetOutput.rainfallEvents
                .DistinctBy(x => x.stormDetail)
                .Where(x => x.stormDetail.useInAnalysis && x.stormDetail.stormDetail is Autodesk_aec_water_distributionBasedRainfallStormDetail_1_0_0)
                .Select(x => x.stormDetail.stormDetail as Autodesk_aec_water_distributionBasedRainfallStormDetail_1_0_0)
                .Where(x => x != null)
                .ToList();

            var increaseRainfalls = new List<Autodesk_aec_water_rainfall_increaseRainfall_1_0_0>(1)
            {
                new Autodesk_aec_water_rainfall_increaseRainfall_1_0_0()
                {
                    Guid = Guid.NewGuid().ToString(),
                    IncreaseRainfallValue = 0.0
                }
            };
            distributionBasedRainfall.IncreaseRainfalls = increaseRainfalls;

            returnVal.Value = distributionBasedRainfall;

            return returnVal;
        }

        /// <summary>
        /// Creates one drainage system per network and adds it to the dictionary before filling it;
        /// the filling happens through the same object, so the dictionary entry sees every later
        /// change. A repeated network GUID makes Add throw an ArgumentException.
        /// </summary>
        private static void convertDrainageNetworks(List<DrainageNetwork> drainageSite_drainageNetworks,
            IDictionary<string, Autodesk_aec_water_payload_idda_drainageSystem_1_0_0> apsJson_DrainageSystems)
        {
            drainageSite_drainageNetworks.ForEach(drainageNetwork =>
            {
                var apsJson_DrainageSystem = new Autodesk_aec_water_payload_idda_drainageSystem_1_0_0();
                apsJson_DrainageSystems.Add(drainageNetwork.guid, apsJson_DrainageSystem);

                // Connections, structures, inflows and storm-water controls are converted in this
                // order into the system's own dictionaries; each converter throws on a duplicate
                // GUID within its dictionary.
                convertDrainageNetworkConnections(drainageNetwork.connections, apsJson_DrainageSystem.Connections);
                convertDrainageNetworkStructures(drainageNetwork.structures, apsJson_DrainageSystem.Structures);
                convertDrainageNetworkInflows(drainageNetwork.inflows, apsJson_DrainageSystem.Inflows);
                convertDrainageNetworkStormWaterControls(drainageNetwork.stormWaterControls, apsJson_DrainageSystem.StormWaterControls);

                // Runs last because it reads the converted manholes' Hec22 data and adds new
                // connections plus a new structure; calling it earlier would find no bypass
                // inlets.
                createBypassConnections(apsJson_DrainageSystem.Structures, apsJson_DrainageSystem.Connections);
            });
        }

        /// <summary>
        /// Gives every manhole inlet that has a bypass target its own new connection into a single
        /// shared dummy node, and repoints the inlet's bypass at that connection. Example: manholes
        /// M1 and M2 both have a bypass reference; the result is one dummy node, connections c1 (M1
        /// to dummy) and c2 (M2 to dummy), a dummy inlet listing c1 and c2, and M1's bypass now
        /// referring to c1 and M2's to c2.
        /// </summary>
        private static void createBypassConnections(IDictionary<string, Autodesk_aec_water_payload_elementSpec_structure_1_0_0> drainageSystem_Structure_elements,
            IDictionary<string, Autodesk_aec_water_payload_elementSpec_connection_1_0_0> drainageSystem_Connection_elements)
        {
            // The as-cast yields null for structures wrapped as generic structures, so only
            // manholes with a Hec22 inlet and a bypass reference qualify. ToList takes a snapshot
            // before the dummy node is added at the Add below; enumerating Values lazily while
            // adding to the dictionary would throw an InvalidOperationException.
            var bypassStructures = drainageSystem_Structure_elements.Values
                .Select(s => new
                {
                    Structure = s,
                    Hec22Inlet = (s.WaterStructure as Autodesk_aec_water_component_manhole_1_0_0_infoObj)?.Value?.Hec22
                })
                .Where(t => t.Hec22Inlet != null && t.Hec22Inlet.BypassConnectedItemReference != null)
                .Select(t => (t.Structure.Id, t.Hec22Inlet))
                .ToList();

            // With no bypass inlets the system gets neither a dummy node nor extra connections.
            if (bypassStructures.Count == 0)
            {
                // no dummy node and connection need to be added to just return
                return;
            }

            //add dummy node and connection
            //add dummy node to be the end structure of these bypass connections
            var dummyNodeId = "BypassDummyNode";
            // The dummy node id is a fixed string, so each drainage system gets its own node with
            // the same id; a real structure already using that id would make the Add below throw.
            // The node has one unrestricted inlet, no outlets and a free-discharge outfall, so
            // bypass flow ends there.
            var dummyNode = new Autodesk_aec_water_payload_elementSpec_structure_1_0_0
            {
                Id = dummyNodeId,
                WaterStructure = new Autodesk_aec_water_component_structure_1_0_0_infoObj
                {
                    Value = new Autodesk_aec_water_component_structure_1_0_0
                    {
                        Name = dummyNodeId,
                        InletDetails = new List<Autodesk_aec_water_inlet_inletDetails_1_0_0>
                        {
                            new Autodesk_aec_water_inlet_inletDetails_1_0_0 {
                                // The nested initializer form ObjectId = { Id = ... } sets Id on
                                // the ObjectId object the reference already holds rather than
                                // creating a new one, so it relies on that object being created by
                                // the reference's constructor; the same form is used for every
                                // reference in this file.
                                Name = "DummyInlet",
                                CapacityDetails = new Autodesk_aec_water_inlet_noRestriction_1_0_0_infoObj(),
                                ConnectedItemsReference = new List<Autodesk_data_reference_2_0_0>(),
                                InletReference = new Autodesk_data_reference_2_0_0{ObjectId ={ Id = dummyNodeId} }
                            }
                        },
                        OutletDetails = new List<Autodesk_aec_water_outlet_outletDetails_1_0_0>(),
                        OutfallDetail = new Autodesk_aec_water_outfall_freeDischarge_1_0_0_infoObj()
                        {
                            Value = new Autodesk_aec_water_outfall_freeDischarge_1_0_0()
                        }
                    }
                }
            };
            // The node is added before the loop so that the connections created there point at a
            // structure that already exists in the dictionary.
            drainageSystem_Structure_elements.Add(dummyNode.Id, dummyNode);

            foreach (var (structureId, hec22Inlet) in bypassStructures)
            {
                if (hec22Inlet != null)
                {
                    // Each bypass inlet gets a separate random GUID, which serves as the
                    // connection's dictionary key, Id and Name.
                    var connectionGuid = Guid.NewGuid().ToString();
                    addConnectionBypassDummy(drainageSystem_Connection_elements, connectionGuid, structureId, dummyNode.Id);

                    // The inlet list is read back from the dummy node built above, and its first
                    // entry (DummyInlet) collects one reference per bypass connection, in the
                    // order of bypassStructures.
                    var inletDetails = (dummyNode.WaterStructure as Autodesk_aec_water_component_structure_1_0_0_infoObj)?.Value?.InletDetails;
                    if (inletDetails != null)
                    {
                        var firstInlet = inletDetails.ElementAt(0);
                        firstInlet.ConnectedItemsReference.Add(new Autodesk_data_reference_2_0_0
                        {
                            ObjectId = { Id = connectionGuid }
                        });
                    }

                    // Replaces the bypass reference that convertHec22 copied from the source
                    // model, so after this step the inlet's bypass points at the generated
                    // connection instead of the original item.
                    hec22Inlet.BypassConnectedItemReference = new Autodesk_data_reference_2_0_0
                    {
                        ObjectId = { Id = connectionGuid }
                    };
                }
            }
        }

        /// <summary>
        /// Adds a plain connection, not a hydraulic one, from the given structure to the dummy
        /// node, with a fixed Length of 10 and no cross-section or velocity settings. It is put
        /// into the dictionary before its fields are set; since the same object is filled
        /// afterwards, the stored entry ends complete.
        /// </summary>
        private static void addConnectionBypassDummy(IDictionary<string, Autodesk_aec_water_payload_elementSpec_connection_1_0_0> drainageSystem_Connection_elements,
            string connectionGuid, string startJunctionGuid, string dummyNodeGuid)
        {
            var apsJson_theConnection = new Autodesk_aec_water_payload_elementSpec_connection_1_0_0();
            drainageSystem_Connection_elements.Add(connectionGuid, apsJson_theConnection);
            var the_Connection = new Autodesk_aec_water_component_connection_1_0_0_infoObj
            {
                Value = new Autodesk_aec_water_component_connection_1_0_0
                {
                    Name = connectionGuid,
                    StartStructureReference = new Autodesk_data_reference_2_0_0
                    {
                        ObjectId = { Id = startJunctionGuid }
                    },
                    EndStructureReference = new Autodesk_data_reference_2_0_0
                    {
                        ObjectId = { Id = dummyNodeGuid }
                    },
                    Length = 10
                }
            };
            apsJson_theConnection.WaterConnection = the_Connection;
            apsJson_theConnection.Id = connectionGuid;
        }

        /// <summary>
        /// Turns each source connection into a hydraulic connection keyed by its GUID, copying
        /// levels, losses, barrel count and length one to one. A repeated GUID makes Add throw an
        /// ArgumentException.
        /// </summary>
        private static void convertDrainageNetworkConnections(List<Connection> drainageNetwork_connections, IDictionary<string, Autodesk_aec_water_payload_elementSpec_connection_1_0_0> drainageSystem_Connection_elements)
        {
            drainageNetwork_connections.ForEach(connection =>
            {
                var apsJson_theConnection = new Autodesk_aec_water_payload_elementSpec_connection_1_0_0();
                drainageSystem_Connection_elements.Add(connection.guid, apsJson_theConnection);
                // An empty alternate-identifiers object is attached to every converted connection,
                // unlike the generated bypass connections.
                apsJson_theConnection.AecAlternateIdentifiers = new Autodesk_aec_component_alternateIdentifiers_1_0_0();

                var the_HydraulicConnection = new Autodesk_aec_water_component_hydraulicConnection_1_0_0_infoObj();
                apsJson_theConnection.WaterConnection = the_HydraulicConnection;
                apsJson_theConnection.Id = connection.guid;

                var the_subHydraulicConnection = new Autodesk_aec_water_component_hydraulicConnection_1_0_0();
                the_HydraulicConnection.Value = the_subHydraulicConnection;
                the_subHydraulicConnection.Name = connection.name;

                // Start and end structures are written into reference objects that already exist
                // on the new connection, so this relies on its constructor creating them.
                the_subHydraulicConnection.EndStructureReference.ObjectId.Id = connection.endStructure;
                the_subHydraulicConnection.StartStructureReference.ObjectId.Id = connection.startStructure;
                the_subHydraulicConnection.ExitLoss = connection.exitLoss;
                the_subHydraulicConnection.NumberOfBarrels = connection.noBarrels;
                the_subHydraulicConnection.UpstreamInvertLevel = connection.usil;
                the_subHydraulicConnection.DownstreamInvertLevel = connection.dsil;
                the_subHydraulicConnection.AverageLoss = connection.averageLoss;
                the_subHydraulicConnection.Length = connection.length;
                the_subHydraulicConnection.EntryLoss = connection.entryLoss;

                // Velocity is always described with a Manning's roughness coefficient here;
                // connection.velocityCalculation must be non-null or this line throws.
                var the_velocity_calculation = new Autodesk_aec_water_velocityCalculation_manningsRoughness_1_0_0_infoObj();
                var the_velocity_calculation_value = new Autodesk_aec_water_velocityCalculation_manningsRoughness_1_0_0();
                the_velocity_calculation.Value = the_velocity_calculation_value;
                the_velocity_calculation_value.Coefficient = connection.velocityCalculation.coefficient;
                the_subHydraulicConnection.VelocityCalculation = the_velocity_calculation;

                // A curved description is copied only when present, so straight connections keep
                // whatever Curved value the new object starts with.
                if (connection.curved != null)
                {
                    the_subHydraulicConnection.Curved = convertPoint2D(connection.curved);
                }

                // The cross-section checks are separate ifs on the runtime type; a null or
                // unrecognised cross-section leaves CrossSection as the new connection's default.
                if (connection.crossSection is CircularCrossSection circularCrossSection)
                {
                    var the_theCrossSection = new Autodesk_aec_water_crossSection_circular_1_0_0_infoObj();
                    // The new info object is expected to hold a Value instance already, which is
                    // then filled in place; the rectangular, triangular and custom cases below do
                    // the same.
                    var the_theCrossSectionValue = the_theCrossSection.Value;
                    the_theCrossSectionValue.Diameter = circularCrossSection.diameter;
                    the_theCrossSectionValue.CenterPoint = convertPoint2D(circularCrossSection.centrePoint);

                    the_subHydraulicConnection.CrossSection = the_theCrossSection;
                }

                if (connection.crossSection is RectangularCrossSection rectangularCrossSection)
                {
                    var the_theCrossSection = new Autodesk_aec_water_crossSection_rectangular_1_0_0_infoObj();
                    var the_theCrossSectionValue = the_theCrossSection.Value;
                    the_theCrossSectionValue.Height = rectangularCrossSection.height;
                    the_theCrossSectionValue.Width = rectangularCrossSection.width;
                    // Side slope is copied only when it has a value, so a rectangular section
                    // without one keeps the payload default.
                    if (rectangularCrossSection.sideSlope.HasValue)
                    {
                        the_theCrossSectionValue.SideSlope = rectangularCrossSection.sideSlope;
                    }
                    the_subHydraulicConnection.CrossSection = the_theCrossSection;
                    // Rectangular sections of anything other than a Channel get a corner splay of
                    // 0.0; channels leave it unset.
                    if (connection is not Channel)
                    {
                        the_theCrossSectionValue.CornerSplay = 0.0;
                    }
                }

                if (connection.crossSection is TriangularCrossSection triangularCrossSection)
                {
                    var the_theCrossSection = new Autodesk_aec_water_crossSection_triangular_1_0_0_infoObj();
                    var the_theCrossSectionValue = the_theCrossSection.Value;
                    the_theCrossSectionValue.Height = triangularCrossSection.height;
                    the_theCrossSectionValue.SideSlope = triangularCrossSection.sideSlope;

                    the_subHydraulicConnection.CrossSection = the_theCrossSection;
                }

                if (connection.crossSection is CustomCrossSection customCrossSection)
                {
                    var the_theCrossSection = new Autodesk_aec_water_crossSection_custom_1_0_0_infoObj();
                    var the_theCrossSectionValue = the_theCrossSection.Value;

                    the_theCrossSectionValue.Closed = customCrossSection.closed;
                    the_theCrossSectionValue.Height = customCrossSection.height;
                    // Custom profile points are appended in their source order, since the shape is
                    // defined by that order.
                    customCrossSection.points.ForEach(point =>
                    {
                        the_theCrossSectionValue.CrossSectionCoords.Add(convertPoint2D(point));
                    });
                    the_subHydraulicConnection.CrossSection = the_theCrossSection;
                }
            });
        }
        /// <summary>
        /// Converts each node into a structure keyed by its GUID. A Manhole becomes a manhole
        /// component with cover, levels, sump and Hec22 inlet; a BaseStructure becomes a generic
        /// structure. The checks are separate ifs, so a node matching both ends with the generic
        /// structure, and a node matching neither keeps only its Id.
        /// </summary>
        private static void convertDrainageNetworkStructures(List<BaseNode> drainageNetwork_structures, IDictionary<string, Autodesk_aec_water_payload_elementSpec_structure_1_0_0> drainageSystem_Structure_elements)
        {
            drainageNetwork_structures.ForEach(structure =>
            {
                var apsJson_theStructure = new Autodesk_aec_water_payload_elementSpec_structure_1_0_0();
                drainageSystem_Structure_elements.Add(structure.guid, apsJson_theStructure);
                apsJson_theStructure.Id = structure.guid;

                if (structure is Manhole manhole)
                {
                    var the_theManhole = new Autodesk_aec_water_component_manhole_1_0_0();

                    // Name, location, inlets, outlets and outfall come from the shared node
                    // converter before the manhole-only fields are set.
                    convertConnectedNode(structure, the_theManhole);

                    // Cover type is matched case-insensitively, so "GRATE" or "grate" both map to
                    // GRATE. A value matching none of the three leaves CoverType at its default,
                    // and a null coverType throws.
                    if (manhole.coverType.ToLower() == "Cover".ToLower())
                    {
                        the_theManhole.CoverType = Autodesk_aec_water_component_manhole_1_0_0CoverType.COVER;
                    }
                    else if (manhole.coverType.ToLower() == "Grate".ToLower())
                    {
                        the_theManhole.CoverType = Autodesk_aec_water_component_manhole_1_0_0CoverType.GRATE;
                    }
                    else if (manhole.coverType.ToLower() == "Sealed".ToLower())
                    {
                        the_theManhole.CoverType = Autodesk_aec_water_component_manhole_1_0_0CoverType.SEALED;

                    }
                    the_theManhole.ChamberDepth = manhole.chamberDepth;
                    the_theManhole.CoverLevel = manhole.coverLevel;
                    the_theManhole.InvertLevel = manhole.invertLevel;
                    the_theManhole.InnerDiameterLength = manhole.innerDiameterLength;
                    // Inner width is copied only when present, so a manhole without one keeps the
                    // payload default.
                    if (manhole.innerWidth != null)
                    {
                        the_theManhole.InnerWidth = manhole.innerWidth ?? default;
                    }
                    var the_createdManhole = new Autodesk_aec_water_component_manhole_1_0_0_infoObj();
                    the_createdManhole.Value = the_theManhole;
                    the_createdManhole.Value.SumpDepth = manhole.sumpDepth;
                    // A null Hec22 gives a null Hec22 on the manhole, which
                    // createBypassConnections then skips.
                    the_createdManhole.Value.Hec22 = convertHec22(manhole.hec22);

                    apsJson_theStructure.WaterStructure = the_createdManhole;
                }
                if (structure is BaseStructure baseStructure)
                {
                    var the_theBaseStructure = new Autodesk_aec_water_component_structure_1_0_0();

                    convertConnectedNode(structure, the_theBaseStructure);

                    var the_createdStructure = new Autodesk_aec_water_component_structure_1_0_0_infoObj();
                    the_createdStructure.Value = the_theBaseStructure;
                    apsJson_theStructure.WaterStructure = the_createdStructure;
                }
            });
        }
        /// <summary>
        /// Builds a fresh criteria object from the source criteria; a null input returns the object
        /// with only its construction defaults. Mode strings are matched after trimming and
        /// upper-casing, so null mode strings throw.
        /// </summary>
        public static Autodesk_aec_water_payload_elementSpec_analysisCriteria_1_0_1 convertAnalysisCriteria(AnalysisCriteria.AnalysisCriteria drainageSite_analysisCriteria)
        {
            var apsJson_AnalysisCriteria = new Autodesk_aec_water_payload_elementSpec_analysisCriteria_1_0_1();
            if (drainageSite_analysisCriteria != null)
            {
                apsJson_AnalysisCriteria.Id = drainageSite_analysisCriteria.guid;
                var the_analysis = apsJson_AnalysisCriteria.WaterAnalysisCriteria;

                the_analysis.JunctionFloodRiskMargin = drainageSite_analysisCriteria.junctionFloodRiskMargin;
                the_analysis.PrefillManholeSumps = drainageSite_analysisCriteria.prefillManholeSumps;
                // " shortest " becomes SHORTEST and "Reduced" becomes REDUCED; every other value,
                // including an empty string, falls to DEFAULT.
                if (drainageSite_analysisCriteria.timeStepMode.ToUpper().Trim() == "SHORTEST")
                {
                    the_analysis.TimeStepMode = Autodesk_aec_water_component_analysisCriteria_1_0_1TimeStepMode.SHORTEST;
                }
                else if (drainageSite_analysisCriteria.timeStepMode.ToUpper().Trim() == "REDUCED")
                {
                    the_analysis.TimeStepMode = Autodesk_aec_water_component_analysisCriteria_1_0_1TimeStepMode.REDUCED;
                }
                else
                {
                    the_analysis.TimeStepMode = Autodesk_aec_water_component_analysisCriteria_1_0_1TimeStepMode.DEFAULT;
                }

                the_analysis.UrbanCreep = drainageSite_analysisCriteria.urbanCreep;
                // Only a value equal to "UseCatchmentValues" ignoring case and surrounding spaces
                // selects catchment values; anything else applies global values.
                if (drainageSite_analysisCriteria.urbanCreepOption.ToUpper().Trim() == "UseCatchmentValues".ToUpper())
                {
                    the_analysis.UrbanCreepOption = Autodesk_aec_water_component_analysisCriteria_1_0_1UrbanCreepOption.USE_CATCHMENT_VALUES;
                }
                else
                {
                    the_analysis.UrbanCreepOption = Autodesk_aec_water_component_analysisCriteria_1_0_1UrbanCreepOption.APPLY_GLOBAL_VALUES;
                }

                the_analysis.OutputInterval = drainageSite_analysisCriteria.outputInterval;
                the_analysis.UrbanCreep = drainageSite_analysisCriteria.urbanCreep;
                // Starts with an empty pattern dictionary; ConvertToAPSJsonPayload sets patterns
                // on the criteria it uses.
                the_analysis.TemporalPatterns = new Dictionary<string, Autodesk_aec_water_distributionBasedRainfallTemporalPattern_1_0_0>();
            }
            return apsJson_AnalysisCriteria;
        }

        /// <summary>
        /// Converts each inflow into a catchment keyed by its GUID with name, area, location and
        /// destination. The runoff model is chosen by the runtime type of runOffDetails: SCS,
        /// time-of-concentration, SBUH or SWMM. An unrecognised or null type leaves RunOffDetails
        /// unset.
        /// </summary>
        private static void convertDrainageNetworkInflows(List<Inflow> inflows, IDictionary<string, Autodesk_aec_water_payload_elementSpec_inflow_1_0_0> aps_inflow_elements)
        {
            inflows.ForEach(inflow =>
            {
                var apsJson_Inflow = new Autodesk_aec_water_payload_elementSpec_inflow_1_0_0();
                // The inflow is added to the dictionary before its runoff is built, so an
                // exception in the SWMM switches below escapes with a partly filled entry already
                // stored.
                aps_inflow_elements.Add(inflow.guid, apsJson_Inflow);
                apsJson_Inflow.Id = inflow.guid;

                var the_waterInflow = new Autodesk_aec_water_component_catchment_1_0_1_infoObj();
                var the_subWaterInflow = new Autodesk_aec_water_component_catchment_1_0_1();
                the_subWaterInflow.Name = inflow.name;
                the_subWaterInflow.Area = inflow.area;
                the_subWaterInflow.Location = convertPoint3D(inflow.coordinate);
                // The destination is written into the reference object the catchment already
                // holds, relying on its constructor.
                the_subWaterInflow.DestinationReference.ObjectId.Id = inflow.destinationGUID;
                the_waterInflow.Value = the_subWaterInflow;

                apsJson_Inflow.WaterInflow = the_waterInflow;

                if (inflow.runOffDetails is SCSRunoffDetails scsRunoffDetails)
                {
                    var the_Runoff = new Autodesk_aec_water_runoffDetails_scs_1_0_0_infoObj();
                    the_subWaterInflow.RunOffDetails = the_Runoff;
                    var the_Runoff_Value = new Autodesk_aec_water_runoffDetails_scs_1_0_0();
                    the_Runoff.Value = the_Runoff_Value;
                    the_Runoff_Value.ImperviousPercentage = scsRunoffDetails.pimp;
                    the_Runoff_Value.ShapeFactor = scsRunoffDetails.shapeFactor;
                    the_Runoff_Value.TimeOfConcentration = scsRunoffDetails.toc;
                    // The init abstraction type is matched after trimming and lower-casing; a
                    // value other than depth or fraction leaves the payload default, and null
                    // throws.
                    if (scsRunoffDetails.initAbstractionType.ToLower().Trim() == "Depth".ToLower())
                    {
                        the_Runoff_Value.InitAbstractionType = Autodesk_aec_water_runoffDetails_scs_1_0_0InitAbstractionType.DEPTH;
                    }
                    else if (scsRunoffDetails.initAbstractionType.ToLower().Trim() == "Fraction".ToLower())
                    {
                        the_Runoff_Value.InitAbstractionType = Autodesk_aec_water_runoffDetails_scs_1_0_0InitAbstractionType.FRACTION;
                    }

                    the_Runoff_Value.InitAbstractionDepth = scsRunoffDetails.initAbstractionDepth;
                    the_Runoff_Value.InitAbstractionFraction = scsRunoffDetails.initAbstractionFraction;
                    // Convert.ToInt32 turns the curve number into an integer; if pCurveNumber is a
                    // floating value it rounds to the nearest integer with ties to even (72.5
                    // becomes 72, 73.5 becomes 74) and throws OverflowException outside the Int32
                    // range.
                    the_Runoff_Value.PreviousCurveNumber = System.Convert.ToInt32(scsRunoffDetails.pCurveNumber);
                    the_Runoff_Value.UrbanCreep = scsRunoffDetails.urbanCreep;
                    // Shape type is matched after trimming and upper-casing; other values leave
                    // the default shape, and null throws.
                    if (scsRunoffDetails.shapeType.ToUpper().Trim() == ("CURVILINEAR"))
                    {
                        the_Runoff_Value.ShapeType = Autodesk_aec_water_runoffDetails_scs_1_0_0ShapeType.CURVILINEAR;
                    }
                    else if (scsRunoffDetails.shapeType.ToUpper().Trim() == ("TRIANGULAR"))
                    {
                        the_Runoff_Value.ShapeType = Autodesk_aec_water_runoffDetails_scs_1_0_0ShapeType.TRIANGULAR;
                    }
                }

                if (inflow.runOffDetails is TOCRunoffDetails tocRunoffDetails)
                {
                    var the_Runoff = new Autodesk_aec_water_runoffDetails_timeOfConcentration_1_0_0_infoObj();
                    var the_Runoff_value = new Autodesk_aec_water_runoffDetails_timeOfConcentration_1_0_0();
                    the_Runoff_value.ImperviousPercentage = tocRunoffDetails.pimp;
                    the_Runoff_value.UrbanCreep = tocRunoffDetails.urbanCreep;
                    the_Runoff_value.TimeOfConcentration = tocRunoffDetails.timeOfConcentration;
                    // The cv value of the source is written as the summer runoff coefficient.
                    the_Runoff_value.SummerRunoffCoefficient = tocRunoffDetails.cv;
                    the_Runoff.Value = the_Runoff_value;
                    the_subWaterInflow.RunOffDetails = the_Runoff;
                }

                if (inflow.runOffDetails is SBUHRunoffDetails sbuhRunoffDetails)
                {
                    var the_Runoff = new Autodesk_aec_water_runoffDetails_sbuh_1_0_0_infoObj();
                    var the_Runoff_value = new Autodesk_aec_water_runoffDetails_sbuh_1_0_0();
                    the_Runoff_value.ImperviousPercentage = sbuhRunoffDetails.pimp;
                    the_Runoff_value.TimeOfConcentration = sbuhRunoffDetails.toc;
                    the_Runoff_value.PreviousCurveNumber = System.Convert.ToInt32(sbuhRunoffDetails.pCurveNumber);
                    the_Runoff_value.UrbanCreep = sbuhRunoffDetails.urbanCreep;
                    the_Runoff.Value = the_Runoff_value;
                    the_subWaterInflow.RunOffDetails = the_Runoff;
                }

                if (inflow.runOffDetails is SWMMRunoffDetails swmmRunoffDetails)
                {
                    var the_Runoff = new Autodesk_aec_water_runoffDetails_swmm_1_0_0_infoObj();
                    var the_Runoff_value = new Autodesk_aec_water_runoffDetails_swmm_1_0_0();
                    the_Runoff_value.ImperviousPercentage = swmmRunoffDetails.pimp;
                    the_Runoff_value.UrbanCreep = swmmRunoffDetails.urbanCreep;
                    the_Runoff_value.AverageSlope = swmmRunoffDetails.averageSlope;
                    the_Runoff_value.EquivalentWidth = swmmRunoffDetails.equivalentWidth;
                    the_Runoff_value.RoutingPercentage = swmmRunoffDetails.routingPercentage;
                    the_Runoff_value.ImperviousManningsRoughness = swmmRunoffDetails.imperviousManningsRoughness;
                    the_Runoff_value.ImperviousDepressionDepth = swmmRunoffDetails.imperviousDepressionDepth;
                    the_Runoff_value.ImperviousNoDepression = swmmRunoffDetails.imperviousNoDepression;
                    the_Runoff_value.PerviousManningsRoughness = swmmRunoffDetails.perviousManningsRoughness;
                    the_Runoff_value.PerviousDepressionDepth = swmmRunoffDetails.perviousDepressionDepth;

                    // Internal routing maps ToPervious to _1, ToImpervious to _2 and Direct to _0
                    // of the generated enum; any other value throws NotSupportedException and
                    // aborts the conversion.
                    switch (swmmRunoffDetails.internalRouting)
                    {
                        case SWMMRunoffDetails.InternalRouting.ToPervious:
                            the_Runoff_value.InternalRouting = Autodesk_aec_water_runoffDetails_swmm_1_0_0InternalRouting._1; break;
                        case SWMMRunoffDetails.InternalRouting.ToImpervious:
                            the_Runoff_value.InternalRouting = Autodesk_aec_water_runoffDetails_swmm_1_0_0InternalRouting._2; break;
                        case SWMMRunoffDetails.InternalRouting.Direct:
                            the_Runoff_value.InternalRouting = Autodesk_aec_water_runoffDetails_swmm_1_0_0InternalRouting._0; break;
                        default:
                            throw new NotSupportedException("Invalid InternalRouting value.");
                    }

                    var infiltrationMethod = swmmRunoffDetails.infiltrationMethod;
                    switch (infiltrationMethod)
                    {
                        // Horton and modified Horton share one payload type, told apart only by
                        // IsModified, which is true just for ModifiedHorton.
                        case SWMMRunoffDetails.InfiltrationMethod.Horton:
                        case SWMMRunoffDetails.InfiltrationMethod.ModifiedHorton:
                            {
                                var the_Horton = new Autodesk_aec_water_runoffDetails_swmm_horton_1_0_0_infoObj();
                                var the_Horton_value = new Autodesk_aec_water_runoffDetails_swmm_horton_1_0_0();
                                the_Horton.Value = the_Horton_value;

                                the_Horton_value.MaxInfiltrationRate = swmmRunoffDetails.maxInfiltrationRate;
                                the_Horton_value.MinInfiltrationRate = swmmRunoffDetails.minInfiltrationRate;
                                the_Horton_value.MaxInfiltrationVolume = swmmRunoffDetails.maxInfiltrationVolume;
                                the_Horton_value.DryingTime = swmmRunoffDetails.hortonDryingTime;
                                the_Horton_value.DecayConstant = swmmRunoffDetails.decayConstant;
                                the_Horton_value.IsModified = swmmRunoffDetails.infiltrationMethod == SWMMRunoffDetails.InfiltrationMethod.ModifiedHorton; ;

                                the_Runoff_value.InfiltrationMethod = the_Horton;
                                break;
                            }
                        // Green-Ampt and its modified form likewise share one payload type, with
                        // IsModified true only for ModifiedGreenAmpt.
                        case SWMMRunoffDetails.InfiltrationMethod.GreenAmpt:
                        case SWMMRunoffDetails.InfiltrationMethod.ModifiedGreenAmpt:
                            {
                                var the_GreenAmpt = new Autodesk_aec_water_runoffDetails_swmm_greenAmpt_1_0_0_infoObj();
                                var the_GreenAmpt_value = new Autodesk_aec_water_runoffDetails_swmm_greenAmpt_1_0_0();
                                the_GreenAmpt.Value = the_GreenAmpt_value;

                                the_GreenAmpt_value.Conductivity = swmmRunoffDetails.conductivity;
                                the_GreenAmpt_value.InitDeficit = swmmRunoffDetails.initDeficit;
                                the_GreenAmpt_value.SuctionHead = swmmRunoffDetails.suctionHead;
                                the_GreenAmpt_value.IsModified = swmmRunoffDetails.infiltrationMethod == SWMMRunoffDetails.InfiltrationMethod.ModifiedGreenAmpt; ;

                                the_Runoff_value.InfiltrationMethod = the_GreenAmpt;
                                break;
                            }
                        case SWMMRunoffDetails.InfiltrationMethod.SCSCurveNumber:
                            {
                                var the_CurveNumber = new Autodesk_aec_water_runoffDetails_swmm_scsCn_1_0_0_infoObj();
                                var the_CurveNumber_value = new Autodesk_aec_water_runoffDetails_swmm_scsCn_1_0_0();
                                the_CurveNumber.Value = the_CurveNumber_value;

                                // The SCS curve-number infiltration reuses pCurveNumber, with the
                                // same integer conversion as the SCS runoff details.
                                the_CurveNumber_value.CurveNumber = System.Convert.ToInt32(swmmRunoffDetails.pCurveNumber);
                                the_CurveNumber_value.DryingTime = swmmRunoffDetails.scsDryingTime;

                                the_Runoff_value.InfiltrationMethod = the_CurveNumber;
                                break;
                            }
                        default:
                            throw new NotSupportedException("Invalid InfiltrationMethod value.");
                    }

                    // Value and RunOffDetails are attached only after both switches succeed, so a
                    // SWMM catchment never carries a half-set infiltration method.
                    the_Runoff.Value = the_Runoff_value;
                    the_subWaterInflow.RunOffDetails = the_Runoff;
                }
            });
        }
        /// <summary>
        /// Copies pond dimensions, infiltration, porosity and levels onto a pond already holding
        /// its connected-node fields. A node that is not a Pond returns at once, leaving those
        /// fields untouched.
        /// </summary>
        private static void convertDrainageSystemPond(BaseNode swc, Autodesk_aec_water_component_pond_1_0_1 apsPond)
        {
            if (swc is not Pond pond)
            {
                return;
            }

            apsPond.Length = pond.length;
            apsPond.Freeboard = pond.freeboard;
            apsPond.BaseInfiltrationRate = pond.baseInfiltrationRate;
            // Pond velocity is always described by Colebrook-White roughness;
            // pond.velocityCalculation must be non-null.
            var velocityCalculation = new Autodesk_aec_water_velocityCalculation_colebrookWhite_1_0_0_infoObj();
            var theColebrookWhite = new Autodesk_aec_water_velocityCalculation_colebrookWhite_1_0_0
            {
                Roughness = pond.velocityCalculation.roughness
            };
            velocityCalculation.Value = theColebrookWhite;
            apsPond.VelocityCalculation = velocityCalculation;
            apsPond.Porosity = pond.porosity;
            apsPond.InitialDepth = pond.initialDepth;
            // Perimeter type is matched after trimming and upper-casing; any value other than
            // circular or rectangular, such as "square" or "oval", becomes SQUARE, and null
            // throws.
            if (pond.perimeterType.ToUpper().Trim() == "CIRCULAR")
            {
                apsPond.PerimeterType = Autodesk_aec_water_component_pond_1_0_1PerimeterType.CIRCULAR;
            }
            else if (pond.perimeterType.ToUpper().Trim() == "RECTANGULAR")
            {
                apsPond.PerimeterType = Autodesk_aec_water_component_pond_1_0_1PerimeterType.RECTANGULAR;
            }
            else
            {
                apsPond.PerimeterType = Autodesk_aec_water_component_pond_1_0_1PerimeterType.SQUARE;
            }

            apsPond.ExceedanceLevel = pond.exceedanceLevel;
            apsPond.BaseLevel = pond.baseLevel;
            apsPond.DepthAboveBase = pond.depthAboveBase;
            apsPond.SideInfiltrationRate = pond.sideInfiltrationRate;
            apsPond.SafetyFactor = pond.safetyFactorInfil;

            // Depth/area/volume rows are appended in source order; a null list adds none and keeps
            // the default collection.
            if (pond.depthAreaVolumes != null)
            {
                pond.depthAreaVolumes.ForEach(depthAreaVolume =>
                {
                    var apsDepthAreaVolume = new Autodesk_aec_water_pond_depthAreaVolume_1_0_0();
                    apsDepthAreaVolume.Depth = depthAreaVolume.depth;
                    apsDepthAreaVolume.Area = depthAreaVolume.area;
                    apsDepthAreaVolume.Volume = depthAreaVolume.volume;
                    apsPond.DepthAreaVolumes.Add(apsDepthAreaVolume);
                });
            }
        }
        /// <summary>
        /// Same mapping as convertDrainageSystemPond but for an underground storage written into a
        /// tank component; the rows reuse the pond depth/area/volume type. A node that is not an
        /// UndergroundStorage returns at once.
        /// </summary>
        private static void convertDrainageSystemUndergroundStorage(BaseNode swc, Autodesk_aec_water_component_tank_1_0_0 apsTank)
        {
            if (swc is not UndergroundStorage undergroundStorage)
            {
                return;
            }

            apsTank.Length = undergroundStorage.length;
            apsTank.Freeboard = undergroundStorage.freeboard;
            apsTank.BaseInfiltrationRate = undergroundStorage.baseInfiltrationRate;
            var velocityCalculation = new Autodesk_aec_water_velocityCalculation_colebrookWhite_1_0_0_infoObj();
            var theColebrookWhite = new Autodesk_aec_water_velocityCalculation_colebrookWhite_1_0_0
            {
                Roughness = undergroundStorage.velocityCalculation.roughness
            };
            velocityCalculation.Value = theColebrookWhite;
            apsTank.VelocityCalculation = velocityCalculation;
            apsTank.Porosity = undergroundStorage.porosity;
            apsTank.InitialDepth = undergroundStorage.initialDepth;
            // Any perimeter value other than circular or rectangular falls to SQUARE, and null
            // throws.
            if (undergroundStorage.perimeterType.ToUpper().Trim() == "CIRCULAR")
            {
                apsTank.PerimeterType = Autodesk_aec_water_component_tank_1_0_0PerimeterType.CIRCULAR;
            }
            else if (undergroundStorage.perimeterType.ToUpper().Trim() == "RECTANGULAR")
            {
                apsTank.PerimeterType = Autodesk_aec_water_component_tank_1_0_0PerimeterType.RECTANGULAR;
            }
            else
            {
                apsTank.PerimeterType = Autodesk_aec_water_component_tank_1_0_0PerimeterType.SQUARE;
            }

            apsTank.ExceedanceLevel = undergroundStorage.exceedanceLevel;
            apsTank.BaseLevel = undergroundStorage.baseLevel;
            apsTank.DepthAboveBase = undergroundStorage.depthAboveBase;
            apsTank.SideInfiltrationRate = undergroundStorage.sideInfiltrationRate;
            apsTank.SafetyFactor = undergroundStorage.safetyFactorInfil;

            if (undergroundStorage.depthAreaVolumes != null)
            {
                undergroundStorage.depthAreaVolumes.ForEach(depthAreaVolume =>
                {
                    var apsDepthAreaVolume = new Autodesk_aec_water_pond_depthAreaVolume_1_0_0();
                    apsDepthAreaVolume.Depth = depthAreaVolume.depth;
                    apsDepthAreaVolume.Area = depthAreaVolume.area;
                    apsDepthAreaVolume.Volume = depthAreaVolume.volume;
                    apsTank.DepthAreaVolumes.Add(apsDepthAreaVolume);
                });
            }
        }
        /// <summary>
        /// Chooses the payload type from the node's AutoCAD object class, compared with the runtime
        /// classes of the Civil Pond and UndergroundStorage types, not from the C# type of swc.
        /// Nodes of any other class are skipped, since the return only ends that lambda call.
        /// Unlike the other converters, the entry is added only after it is built, so skipped nodes
        /// leave no trace.
        /// </summary>
        private static void convertDrainageNetworkStormWaterControls(List<BaseNode> stormWaterControls, IDictionary<string, Autodesk_aec_water_payload_elementSpec_stormWaterControl_1_0_0> stormWaterControl_elements)
        {
            stormWaterControls.ForEach(swc =>
            {
                var apsJson_theOne_SWC = new Autodesk_aec_water_payload_elementSpec_stormWaterControl_1_0_0();
                apsJson_theOne_SWC.Id = swc.guid;

                // swc.oid must identify an object whose ObjectClass can be read; the class check
                // runs before any payload field is set.
                if (swc.oid.ObjectClass == Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(Autodesk.Civil.DatabaseServices.Pond)))
                {
                    var thePond = new Autodesk_aec_water_component_pond_1_0_1();
                    // The shared node fields are filled first; convertDrainageSystemPond then adds
                    // the pond-specific ones and returns early if swc is not a Pond model object.
                    convertConnectedNode(swc, thePond);
                    convertDrainageSystemPond(swc, thePond);
                    var thePond_infoObj = new Autodesk_aec_water_component_pond_1_0_1_infoObj();
                    thePond_infoObj.Value = thePond;
                    apsJson_theOne_SWC.WaterStormWaterControl = thePond_infoObj;
                }
                else if (swc.oid.ObjectClass == Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(Autodesk.Civil.DatabaseServices.UndergroundStorage)))
                {
                    var theUndergroundStorage = new Autodesk_aec_water_component_tank_1_0_0();
                    convertConnectedNode(swc, theUndergroundStorage);
                    convertDrainageSystemUndergroundStorage(swc, theUndergroundStorage);
                    var theUndergroundStorage_infoObj = new Autodesk_aec_water_component_tank_1_0_0_infoObj();
                    theUndergroundStorage_infoObj.Value = theUndergroundStorage;
                    apsJson_theOne_SWC.WaterStormWaterControl = theUndergroundStorage_infoObj;
                }
                else
                {
                    //not supported
                    return;
                }

                // A repeated GUID among supported controls makes Add throw an ArgumentException.
                stormWaterControl_elements.Add(swc.guid, apsJson_theOne_SWC);
            });
        }
        /// <summary>
        /// Maps a Hec22 inlet to its payload form, or returns null for a null input. Optional
        /// lengths are copied only when they have values. Throat angle is matched ignoring case,
        /// while grate type, location and inlet type are matched exactly, so "p50" or "ongrade"
        /// leave the payload defaults.
        /// </summary>
        private static Autodesk_aec_water_inlet_hec22_1_0_0? convertHec22(Hec22? hec22)
        {
            if (hec22 == null)
            {
                return null;
            }
            var hec22Value = new Autodesk_aec_water_inlet_hec22_1_0_0();
            hec22Value.Name = hec22.name;
            if (hec22.curbLength.HasValue)
            {
                hec22Value.CurbLength = hec22.curbLength ?? default;
            }
            if (hec22.curbHeight.HasValue)
            {
                hec22Value.CurbHeight = hec22.curbHeight ?? default;
            }
            hec22Value.Clogging = hec22.clogging;
            hec22Value.ManningsRoughnessCoefficient = hec22.manningsn;
            if (hec22.grateLength.HasValue)
            {
                hec22Value.GrateLength = hec22.grateLength ?? default;
            }
            if (hec22.grateWidth.HasValue)
            {
                hec22Value.GrateWidth = hec22.grateWidth ?? default;
            }
            // A null throat angle is skipped, and an unmatched one leaves the default.
            if (hec22.throatAngle != null)
            {
                if (hec22.throatAngle.ToUpper() == "HORIZONTAL")
                {
                    hec22Value.ThroatAngle = Autodesk_aec_water_inlet_hec22_1_0_0ThroatAngle.HORIZONTAL;
                }
                else if (hec22.throatAngle.ToUpper() == "INCLINED")
                {
                    hec22Value.ThroatAngle = Autodesk_aec_water_inlet_hec22_1_0_0ThroatAngle.INCLINED;
                }
                else if (hec22.throatAngle.ToUpper() == "VERTICAL")
                {
                    hec22Value.ThroatAngle = Autodesk_aec_water_inlet_hec22_1_0_0ThroatAngle.VERTICAL;
                }
            }

            // Example: "TiltBar4560" maps to FOUR560_TILT_BAR; "tiltbar4560" matches nothing and
            // keeps the default grate type.
            if (hec22.grateType == "P30")
            {
                hec22Value.GrateType = Autodesk_aec_water_inlet_hec22_1_0_0GrateType.P30;
            }
            else if (hec22.grateType == "P50")
            {
                hec22Value.GrateType = Autodesk_aec_water_inlet_hec22_1_0_0GrateType.P50;
            }
            else if (hec22.grateType == "P50x100")
            {
                hec22Value.GrateType = Autodesk_aec_water_inlet_hec22_1_0_0GrateType.P50X100;
            }
            else if (hec22.grateType == "CurvedVane")
            {
                hec22Value.GrateType = Autodesk_aec_water_inlet_hec22_1_0_0GrateType.CURVED_VANE;
            }
            else if (hec22.grateType == "TiltBar4560")
            {
                hec22Value.GrateType = Autodesk_aec_water_inlet_hec22_1_0_0GrateType.FOUR560_TILT_BAR;
            }
            else if (hec22.grateType == "TiltBar3085")
            {
                hec22Value.GrateType = Autodesk_aec_water_inlet_hec22_1_0_0GrateType.THREE085_TILT_BAR;
            }
            else if (hec22.grateType == "Reticuline")
            {
                hec22Value.GrateType = Autodesk_aec_water_inlet_hec22_1_0_0GrateType.RETICULINE;
            }

            hec22Value.GutterCrossSlope = hec22.gutterCrossSlope;
            hec22Value.GutterWidth = hec22.gutterWidth;
            if (hec22.location == "OnGrade")
            {
                hec22Value.LocationType = Autodesk_aec_water_inlet_hec22_1_0_0LocationType.ON_GRADE;
            }
            else if (hec22.location == "InSag")
            {
                hec22Value.LocationType = Autodesk_aec_water_inlet_hec22_1_0_0LocationType.IN_SAG;
            }
            hec22Value.LongSlope = hec22.longSlope;
            hec22Value.RoadCrossSlope = hec22.roadCrossSlope;
            hec22Value.Depression = hec22.depression;
            if (hec22.inletType == "Combination")
            {
                hec22Value.InletType = Autodesk_aec_water_inlet_hec22_1_0_0InletType.COMBINATION;
            }
            else if (hec22.inletType == "Curb")
            {
                hec22Value.InletType = Autodesk_aec_water_inlet_hec22_1_0_0InletType.CURB;
            }
            else if (hec22.inletType == "Grate")
            {
                hec22Value.InletType = Autodesk_aec_water_inlet_hec22_1_0_0InletType.GRATE;
            }
            else if (hec22.inletType == "Slotted")
            {
                hec22Value.InletType = Autodesk_aec_water_inlet_hec22_1_0_0InletType.SLOTTED;
            }
            // Only "PondingArea" ignoring case selects the ponding area; any other value becomes
            // subsurface, and a null inletDestination throws.
            if (hec22.inletDestination.ToLower() == "PondingArea".ToLower())
            {
                hec22Value.InletDestination = Autodesk_aec_water_inlet_hec22_1_0_0InletDestination.PONDING_AREA;
            }
            else
            {
                hec22Value.InletDestination = Autodesk_aec_water_inlet_hec22_1_0_0InletDestination.SUBSURFACE_AREA;
            }
            // Each reference is added to the list before its Id is set; since the list holds the
            // same object, the stored reference ends with the GUID. A null connectedItemsGUID list
            // throws.
            hec22.connectedItemsGUID.ForEach(connectedItemGUID =>
            {
                var connectedItem = new Autodesk_data_reference_2_0_0();
                hec22Value.ConnectedItemsReference.Add(connectedItem);
                connectedItem.ObjectId.Id = connectedItemGUID;
            });
            // A null attachment point becomes null and is omitted by the serializer.
            hec22Value.AttachmentPoint = convertPoint3D(hec22.attachmentPoint);

            // The inlet reference is written into the object the new Hec22 value already holds.
            hec22Value.InletReference.ObjectId.Id = hec22.guid;
            // The bypass reference is set only when a GUID exists; createBypassConnections later
            // replaces it with a generated connection.
            if (hec22.bypassConnectedItemGUID != null)
            {
                hec22Value.BypassConnectedItemReference = new Autodesk_data_reference_2_0_0()
                {
                    ObjectId = { Id = hec22.bypassConnectedItemGUID }
                };
            }
            return hec22Value;
        }

        /// <summary>
        /// Maps an outlet's flow control by runtime type: an orifice keeps diameter, discharge
        /// coefficient and invert level; a free discharge becomes an empty info object; a weir
        /// keeps width, discharge coefficient and invert level. Null or any other type returns
        /// null, which the serializer then omits.
        /// </summary>
        private static FlowControl_infoObj_base? convertIFlowControl(IFlowControl flowControl)
        {
            if (flowControl == null)
            {
                return null;
            }
            if (flowControl is Orifice orifice)
            {
                if (orifice == null)
                {
                    return null;
                }
                var theOrifice_infoObj = new Autodesk_aec_water_outlet_orifice_1_0_0_infoObj();
                theOrifice_infoObj.Value = new Autodesk_aec_water_outlet_orifice_1_0_0();
                theOrifice_infoObj.Value.Diameter = orifice.diameter;
                theOrifice_infoObj.Value.CoefficientOfDischarge = orifice.coefficientOfDischarge;
                theOrifice_infoObj.Value.InvertLevel = orifice.invertLevel;
                return theOrifice_infoObj;
            }
            if (flowControl is FreeDischarge)
            {
                var theFreeDischarge_infoObj = new Autodesk_aec_water_outlet_freeDischarge_1_0_0_infoObj();

                return theFreeDischarge_infoObj;
            }
            if (flowControl is Weir weir)
            {
                if (weir == null)
                {
                    return null;
                }
                var theWeir_infoObj = new Autodesk_aec_water_outlet_weir_1_0_0_infoObj();
                theWeir_infoObj.Value = new Autodesk_aec_water_outlet_weir_1_0_0();
                theWeir_infoObj.Value.Width = weir.width;
                theWeir_infoObj.Value.CoefficientOfDischarge = weir.coefficientOfDischarge;
                theWeir_infoObj.Value.InvertLevel = weir.invertLevel;
                return theWeir_infoObj;
            }
            return null;
        }

        /// <summary>
        /// Returns null for a null point so callers can pass optional coordinates directly.
        /// </summary>
        private static Autodesk_math_point3d_2_0_0 convertPoint3D(Point3D? p3d)
        {
            if (p3d != null)
            {
                return new Autodesk_math_point3d_2_0_0() { X = p3d.x, Y = p3d.y, Z = p3d.z };
            }
            return null;
        }
        private static Autodesk_math_point2d_2_0_0 convertPoint2D(Point2D p2d)
        {
            if (p2d != null)
            {
                return new Autodesk_math_point2d_2_0_0() { X = p2d.x, Y = p2d.y };
            }
            return null;
        }
        /// <summary>
        /// Projects a 3D point onto the XY plane by dropping z, for 2D fields that take 3D source
        /// points.
        /// </summary>
        private static Autodesk_math_point2d_2_0_0 convertPoint2D(Point3D p3d)
        {
            if (p3d != null)
            {
                return new Autodesk_math_point2d_2_0_0() { X = p3d.x, Y = p3d.y };
            }
            return null;
        }

        /// <summary>
        /// Copies name and location, then inlets, outlets and an outfall, each only when the source
        /// list or detail is non-null, so missing parts keep whatever the target object was given
        /// at construction. Every inlet is written with a ponding-area destination whatever its
        /// source, and any non-null capacity detail becomes a no-restriction capacity.
        /// </summary>
        private static void convertConnectedNode(BaseNode baseNode, Autodesk_aec_water_component_connectedNode_1_0_0 connectedNode)
        {
            connectedNode.Name = baseNode.name;
            connectedNode.Location = convertPoint3D(baseNode.coordinate);

            //base node is the parent class, there for we want to set inlets null by default
            if (baseNode.inletDetails != null)
            {
                // A new collection replaces any existing one, so inlets are rebuilt from the
                // source on every call.
                connectedNode.InletDetails = new System.Collections.ObjectModel.Collection<Autodesk_aec_water_inlet_inletDetails_1_0_0>();
                baseNode.inletDetails.ForEach(inletDetail =>
                {
                    var apsInletDetails = new Autodesk_aec_water_inlet_inletDetails_1_0_0();
                    connectedNode.InletDetails.Add(apsInletDetails);
                    apsInletDetails.Name = inletDetail.name;
                    apsInletDetails.InletDestination = Autodesk_aec_water_inlet_inletDetails_1_0_0InletDestination.PONDING_AREA;
                    apsInletDetails.AttachmentPoint = convertPoint3D(inletDetail.attachmentPoint);
                    apsInletDetails.InletReference.ObjectId.Id = inletDetail.guid;
                    // References are filled after being added to the list, which works because the
                    // list holds the same objects; a null connectedItemsGUID list throws.
                    inletDetail.connectedItemsGUID.ForEach(connectedItemGUID =>
                    {
                        var connectedItem = new Autodesk_data_reference_2_0_0();
                        apsInletDetails.ConnectedItemsReference.Add(connectedItem);
                        connectedItem.ObjectId.Id = connectedItemGUID;
                    });
                    if (inletDetail.capacityDetails != null)
                    {
                        apsInletDetails.CapacityDetails = new Autodesk_aec_water_inlet_noRestriction_1_0_0_infoObj();
                    }
                });
            }

            if (baseNode.outletDetails != null)
            {
                connectedNode.OutletDetails = new List<Autodesk_aec_water_outlet_outletDetails_1_0_0>();
                baseNode.outletDetails.ForEach(outletDetail =>
                {
                    var apsOutletDetails = new Autodesk_aec_water_outlet_outletDetails_1_0_0();
                    connectedNode.OutletDetails.Add(apsOutletDetails);
                    apsOutletDetails.Name = outletDetail.name;
                    apsOutletDetails.AttachmentPoint = convertPoint3D(outletDetail.attachmentPoint);
                    apsOutletDetails.ConnectedItemReference.ObjectId.Id = outletDetail.connectedItemGUID;
                    // The flow control comes from convertIFlowControl, so an unknown control type
                    // gives a null that the serializer drops.
                    apsOutletDetails.FlowControl = convertIFlowControl(outletDetail.flowControl);
                    apsOutletDetails.OutletReference.ObjectId.Id = outletDetail.guid; ;
                });
            }

            if (baseNode.outfallDetail != null)
            {
                // Any non-null outfall detail is written as a free-discharge outfall; no other
                // source outfall fields are copied.
                connectedNode.OutfallDetail = new Autodesk_aec_water_outfall_freeDischarge_1_0_0_infoObj();
            }
        }
    }
}
