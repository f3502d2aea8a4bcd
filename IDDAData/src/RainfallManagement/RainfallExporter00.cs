/*
 * Builds a format-0 rainfall export from the analysis criteria returned by
 * DatabaseUtils.LoadAnalysisCriteriaFromNod, not from the repository. Both public overloads ignore
 * their arguments and return the same result from ExportRainfalls. Only KnownRainfall entries that
 * have at least one storm detail are exported. Each entry is mapped to a guid-keyed export object,
 * and a parallel metadata dictionary labels each storm detail for analysis.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;
using Autodesk.Civil.IDDA.Data.Utils;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    internal class RainfallExporter00 : IRainfallExportOperation
    {
        /// <summary>
        /// Ignores the repository: the result comes only from the stored analysis criteria.
        /// </summary>
        public RainfallExportFormatBase ExportRainfallSets(IRainfallRepository rainfallRepository)
        {
            return ExportRainfalls();
        }

        /// <summary>
        /// The id filter is ignored as well, so every qualifying rainfall is exported whatever ids
        /// are passed.
        /// </summary>
        public RainfallExportFormatBase ExportRainfallSets(IRainfallRepository rainfallRepository,
            IEnumerable<string> rainfallIds)
        {
            return ExportRainfalls();
        }

        /// <summary>
        /// If no analysis criteria can be loaded, the freshly constructed format is returned with
        /// neither rainfalls nor metadata assigned here.
        /// </summary>
        private RainfallExportFormat0 ExportRainfalls()
        {
            RainfallExportFormat0 rainfalls = new();

            var analysisCriteria = DatabaseUtils.LoadAnalysisCriteriaFromNod();
            if (analysisCriteria is not null)
            {
                // The filter passes every non-KnownRainfall (null compared with 0 is not equal),
                // and OfType then drops them. For example, a known rainfall with 0 details, a
                // known rainfall with 2 details and another type leave only the second.
                rainfalls.rainfalls = analysisCriteria.rainfalls
                    .Where(rainfall => (rainfall as KnownRainfall)?.stormDetails.Count != 0)
                    .OfType<KnownRainfall>()
                    .Select(x => new Autodesk_aec_water_rainfall_knownRainfall_1_0_0_infoObj
                    {
                        Value = new Autodesk_aec_water_rainfall_knownRainfall_1_0_0
                        {
                            Guid = x.guid,
                            VersionGUID = x.versionGUID,
                            Label = x.label,
                            IncreaseRainfalls = x.increaseRainfalls.Select(increaseRainfall => new Autodesk_aec_water_rainfall_increaseRainfall_1_0_0()
                            {
                                Guid = increaseRainfall.guid,
                                IncreaseRainfallValue = increaseRainfall.increaseRainfallValue
                            }).ToList(),
                            StormDetails = x.stormDetails.Select(rainfallEvent => new Autodesk_aec_water_rainfall_knownRainfall_knownStormDetail_1_0_0
                            {
                                Guid = rainfallEvent.guid,
                                RunTime = rainfallEvent.runTime,
                                StartDate = rainfallEvent.startDate,
                                StartTime = rainfallEvent.startTime,
                                TimeDepths = rainfallEvent.timeDepths.Select(timeDepth => new Autodesk_aec_water_rainfall_knownRainfall_timeDepth_1_0_0()
                                {
                                    Depth = timeDepth.depth,
                                    Time = timeDepth.time
                                }).ToList()
                            }).ToList()
                        }
                    }).ToList();
                
                // Metadata repeats the same filter so its keys match the exported rainfalls. The
                // outer ToDictionary throws ArgumentException if two exported rainfalls share a
                // guid.
                RainfallExportMetadata0 metadata = new RainfallExportMetadata0();
                // Each storm detail is paired with every increase value, e.g. 2 details and 3
                // increases give 6 pairs keyed by detail guid; a detail keeps only its first pair,
                // labelled with the first increase value. With no increases the detail gets no
                // metadata entry.
                metadata.rainfalls = analysisCriteria.rainfalls.Where(rainfall => (rainfall as KnownRainfall)?.stormDetails.Count != 0)
                    .OfType<KnownRainfall>()
                    .Select(rainfall =>
                        new
                        {
                            Key = rainfall.guid,
                            Value = new RainfallMetadata0
                            {
                                events = rainfall.stormDetails.SelectMany(
                                            stormDetail => rainfall.increaseRainfalls,
                                            (stormDetail, increaseRainfall) => new
                                            {
                                                Key = stormDetail.guid,
                                                Value = new RainfallEventMetadata0
                                                {
                                                    eventLabel = stormDetail.label + " " + increaseRainfall.increaseRainfallValue.ToString(),
                                                    useInAnalysis = true
                                                }
                                            })
                                        .DistinctBy(x => x.Key)
                                        .ToDictionary(x => x.Key, x => x.Value)
                            }
                        }
                    )
                    .ToDictionary(x => x.Key, x => x.Value);

                // Metadata is attached only when criteria were loaded, together with the rainfall
                // list.
                rainfalls.metadata = metadata;
            }

            return rainfalls;
        }
    }
}
