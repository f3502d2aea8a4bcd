/*
 * Imports rainfall sets and temporal patterns from exported JSON text into the rainfall
 * repository. The text is first brought up to the newest format by the migration component.
 * DeserializeData then parses it into export and metadata objects, and BuildRainfallData turns
 * those into repository inputs, matching each storm and custom distribution to its metadata entry
 * by id. Only after all of that succeeds does ImportRainfallSets optionally delete existing data
 * and write the new records. Parsing and building failures all surface as RainfallImportException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement;

public class RainfallImport : IRainfallImport
{
    private IRainfallRepository _rainfallRepository;

    public RainfallImport(IRainfallRepository rainfallRepository)
    {
        _rainfallRepository = rainfallRepository;
    }

    /// <summary>
    /// Building happens before any delete, so malformed input throws while the stored sets and
    /// patterns are still intact. With overwriteData false, the imported records are added next to
    /// the existing ones.
    /// </summary>
    public void ImportRainfallSets(string rainfallData, bool overwriteData)
    {
        // Migration runs first because the parser below only reads the newest export layout. Text
        // already at the newest version passes through unchanged, and text from a newer version
        // throws RainfallMigrationException.
        var (rainfallSetInputs, temporalPatterns) = BuildRainfallData(RainfallMigrationFactory.Create().MigrateRainfallData(rainfallData));

        if (overwriteData)
        {
            // With overwrite on, every stored rainfall set and every temporal pattern is removed
            // by id. The count checks skip the delete calls when nothing is stored.
            var rainfallSetOverviewOutputs = _rainfallRepository.GetRainfallSetsOverviews();
            if (rainfallSetOverviewOutputs.Count() > 0)
            {
                var rainfallIds = rainfallSetOverviewOutputs.Select(rainfall => rainfall.rainfallId).ToList();
                _rainfallRepository.DeleteRainfallSets(rainfallIds);
            }

            var temporalPatternOverviews = _rainfallRepository.GetAllTemporalPatternOverviews();
            if (temporalPatternOverviews.Count() > 0)
            {
                var temporalPatternIds = temporalPatternOverviews.Select(cd => cd.id).ToList();
                _rainfallRepository.DeleteTemporalPatterns(temporalPatternIds);
            }
        }

        _rainfallRepository.CreateRainfallSets(rainfallSetInputs);
        _rainfallRepository.CreateTemporalPatterns(temporalPatterns);
    }

    /// <summary>
    /// Converts migrated JSON into the two input lists. Any exception while building is replaced by
    /// RainfallImportException, so callers see one exception type. One example is a metadata
    /// dictionary that lacks a rainfall or distribution id.
    /// </summary>
    private static Tuple<IReadOnlyList<RainfallSetInput>, IReadOnlyList<TemporalPattern>>
        BuildRainfallData(string rainfallData)
    {
        var (rainfallExportFormat, metadata) = DeserializeData(rainfallData);
        try
        {
            return Tuple.Create(
                (IReadOnlyList<RainfallSetInput>)rainfallExportFormat.rainfalls.Select(rainfall => BuildRainfall(rainfall, metadata)).ToList(),
                (IReadOnlyList<TemporalPattern>)rainfallExportFormat.customDistributions.Select(cd => BuildCustomDistribution(cd, metadata)).ToList()
            );
        }
        catch (Exception)
        {
            throw new RainfallImportException();
        }
    }

    /// <summary>
    /// Known and distribution-based rainfalls are mapped the same way. The set keeps the exported
    /// Guid, label and type id. Each storm detail becomes an event whose label and useInAnalysis
    /// flag are looked up in the metadata by that storm detail's Guid. Any other rainfall subtype
    /// throws.
    /// </summary>
    private static RainfallSetInput BuildRainfall(Autodesk_aec_water_baseRainfall_1_0_0_infoObj rainfall, RainfallExportMetadata2025_06_13 metadata)
    {
        if (rainfall is Autodesk_aec_water_rainfall_knownRainfall_1_0_0_infoObj knownRainfall)
        {
            // The indexer throws if the metadata has no entry for this rainfall's Guid, and
            // BuildRainfallData reports that as RainfallImportException.
            var rainfallMetadata = metadata.rainfalls[knownRainfall.Value.Guid];
            var rainfallEvents = knownRainfall.Value.StormDetails.Select(stormDetail =>
            {
                var eventMetadata = GetEventMetadata(rainfallMetadata, stormDetail.Guid);
                // Each event gets a fresh id: a new Guid in "N" format, which is 32 hex digits
                // without hyphens, upper-cased. The increase-rainfall part is not read from the
                // input; it starts disabled, with value 0 and its own fresh Guid.
                return new RainfallEventInput()
                {
                    id = Guid.NewGuid().ToString("N").ToUpper(),
                    stormDetail = new StormDetail()
                    {
                        useInAnalysis = eventMetadata.useInAnalysis,
                        stormDetail = stormDetail
                    },
                    eventLabel = eventMetadata.eventLabel,
                    increaseRainfall = new IncreaseRainfallDetail()
                    {
                        useInAnalysis = false,
                        increaseRainfall = new Autodesk_aec_water_rainfall_increaseRainfall_1_0_0()
                        {
                            Guid = Guid.NewGuid().ToString("N").ToUpper(),
                            IncreaseRainfallValue = 0
                        }
                    }
                };
            }).ToList();
            return new RainfallSetInput()
            {
                id = knownRainfall.Value.Guid,
                rainfallLabel = knownRainfall.Value.Label,
                rainfallType = rainfall.Typeid,
                rainfallEvents = rainfallEvents
            };
        }

        if (rainfall is Autodesk_aec_water_distributionBasedRainfall_1_0_0_infoObj distributionBasedRainfall)
        {
            var rainfallMetadata = metadata.rainfalls[distributionBasedRainfall.Value.Guid];
            var rainfallEvents = distributionBasedRainfall.Value.StormDetails.Select(stormDetail =>
            {
                var eventMetadata = GetEventMetadata(rainfallMetadata, stormDetail.Guid);
                return new RainfallEventInput()
                {
                    id = Guid.NewGuid().ToString("N").ToUpper(),
                    stormDetail = new StormDetail()
                    {
                        useInAnalysis = eventMetadata.useInAnalysis,
                        stormDetail = stormDetail
                    },
                    eventLabel = eventMetadata.eventLabel,
                    increaseRainfall = new IncreaseRainfallDetail()
                    {
                        useInAnalysis = false,
                        increaseRainfall = new Autodesk_aec_water_rainfall_increaseRainfall_1_0_0()
                        {
                            Guid = Guid.NewGuid().ToString("N").ToUpper(),
                            IncreaseRainfallValue = 0
                        }
                    }
                };
            }).ToList();
            return new RainfallSetInput()
            {
                id = distributionBasedRainfall.Value.Guid,
                rainfallLabel = distributionBasedRainfall.Value.Label,
                rainfallType = rainfall.Typeid,
                rainfallEvents = rainfallEvents
            };
        }

        throw new RainfallImportException();
    }

    /// <summary>
    /// The dictionary key is the pattern id and also the key into the metadata's custom
    /// distributions, which supply the label and rainfall. Profile type and time-rain values come
    /// from the exported pattern itself.
    /// </summary>
    private static TemporalPattern BuildCustomDistribution(
        KeyValuePair<string, Autodesk_aec_water_distributionBasedRainfallTemporalPattern_1_0_0> customDistribution, RainfallExportMetadata2025_06_13 metadata)
    {
        var temporalPattern = customDistribution.Value;
        var id = customDistribution.Key;
        return new TemporalPattern
        {
            id = id,
            label = metadata.customDistributions[id].label,
            profileType = temporalPattern.ProfileType,
            timeRains = temporalPattern.TimeRains,
            rainfall = metadata.customDistributions[id].rainfall.Value
        };
    }

    /// <summary>
    /// Throws RainfallImportException, rather than the indexer's KeyNotFoundException, when the
    /// storm detail Guid has no event entry.
    /// </summary>
    private static RainfallEventMetadata0 GetEventMetadata(RainfallMetadata0 metadata, string eventId)
    {
        if (!metadata.events.ContainsKey(eventId))
        {
            throw new RainfallImportException();
        }

        return metadata.events[eventId];
    }

    /// <summary>
    /// Parses the JSON by hand because the rainfalls array is polymorphic: each item's "$typeid"
    /// picks the concrete type to deserialize into. An item with a missing or unknown type id
    /// aborts the import. "metadata" is required, while "customDistributions" is read only when
    /// present.
    /// </summary>
    private static Tuple<RainfallExportFormat2025_06_13, RainfallExportMetadata2025_06_13> DeserializeData(string rainfallData)
    {
        try
        {
            JObject rainfallJObject = JObject.Parse(rainfallData);
            JArray rainfallArray = (JArray)rainfallJObject["rainfalls"];
            var result = new RainfallExportFormat2025_06_13();
            foreach (JToken item in rainfallArray)
            {
                string typeid = item["$typeid"]?.ToString();
                // The item is turned back into text so JsonConvert can deserialize it as the
                // chosen type.
                var json = item.ToString() ?? throw new RainfallImportException();
                switch (typeid)
                {
                    case "autodesk.aec.water:rainfall.knownRainfall-1.0.0":
                        var knownRainfall = JsonConvert.DeserializeObject<Autodesk_aec_water_rainfall_knownRainfall_1_0_0_infoObj>(json) ?? throw new RainfallImportException();
                        result.rainfalls.Add(knownRainfall);
                        break;
                    case "autodesk.aec.water:distributionBasedRainfall-1.0.0":
                        var distributionRainfall = JsonConvert.DeserializeObject<Autodesk_aec_water_distributionBasedRainfall_1_0_0_infoObj>(json) ?? throw new RainfallImportException();
                        result.rainfalls.Add(distributionRainfall);
                        break;
                    default:
                        throw new RainfallImportException();
                }
            }

            // A missing key yields null and leaves the result's distributions as constructed. A
            // value that is not an object fails the cast and ends up as RainfallImportException.
            var customDistributions = (JObject)rainfallJObject["customDistributions"];
            if (customDistributions != null)
            {
                result.customDistributions = customDistributions.Properties().ToDictionary(
                    prop => prop.Name,
                    prop => JsonConvert.DeserializeObject<Autodesk_aec_water_distributionBasedRainfallTemporalPattern_1_0_0>(prop.Value.ToString()) ?? throw new RainfallImportException());
            }

            var metadataString = rainfallJObject["metadata"]?.ToString();
            if (metadataString == null) 
            {
                throw new RainfallImportException();
            }

            var metadata =
                JsonConvert.DeserializeObject<RainfallExportMetadata2025_06_13>(metadataString) ??
                throw new RainfallImportException();

            return Tuple.Create(result, metadata);
        }
        catch (Exception)
        {
            // Every failure above, including a RainfallImportException thrown inside, is replaced
            // by a new one that does not keep the original error.
            throw new RainfallImportException();
        }
    }
}
