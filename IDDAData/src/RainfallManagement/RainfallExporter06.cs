/*
 * Converts rainfall sets read from the repository into the format-0 export. Both overloads fetch
 * the sets, either all of them or those for the given ids, and feed each one to ExportRainfall.
 * ExportRainfall appends to one shared format object and one shared metadata object, which are
 * linked only after the loop. Only the two known-rainfall type identifiers are handled. Any other
 * type throws NotImplementedException and ends the whole export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;
using Autodesk.Civil.IDDA.Data.Utils;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    internal class RainfallExporter06 : IRainfallExportOperation
    {
        public RainfallExportFormatBase ExportRainfallSets(IRainfallRepository rainfallRepository)
        {
            var rainfallSets = rainfallRepository.GetRainfallSets();

            RainfallExportFormat0 rainfalls = new();
            RainfallExportMetadata0 metadata = new RainfallExportMetadata0();

            foreach (RainfallSetOutput rainfallSet in rainfallSets)
            {
                // Each call appends to the same two accumulators. If a set has an unsupported
                // type, the exception ends the loop and nothing is returned.
                ExportRainfall(rainfalls, metadata, rainfallSet);
            }

            // Metadata is attached only once every set has been processed.
            rainfalls.metadata = metadata;

            return rainfalls;
        }

        public RainfallExportFormatBase ExportRainfallSets(IRainfallRepository rainfallRepository,
            IEnumerable<string> rainfallIds)
        {
            var rainfallSets = rainfallRepository.GetRainfallSets(rainfallIds);

            RainfallExportFormat0 rainfalls = new();
            RainfallExportMetadata0 metadata = new RainfallExportMetadata0();

            foreach (RainfallSetOutput rainfallSet in rainfallSets)
            {
                ExportRainfall(rainfalls, metadata, rainfallSet);
            }

            rainfalls.metadata = metadata;

            return rainfalls;
        }
        
        /// <summary>
        /// Adds one set's known rainfall to exportData and records its event metadata under the set
        /// id. The set id is used as both Guid and VersionGUID.
        /// </summary>
        private void ExportRainfall(RainfallExportFormat0 exportData, RainfallExportMetadata0 metadata, RainfallSetOutput rainfall)
        {
            // NOTE: Hardcoded values are included below for Rainfall Type and Increase Rainfall Values.
            // This is done so SSM, with the assumption of using SSM version 11.4 (exported as Format 0), can be supported to
            // use rainfall data from Version 13.X (exported as Format 6).
            switch (rainfall.rainfallType)
            {
                // Both type identifiers map to the same known-rainfall structure.
                case "autodesk.aec.water:rainfall.knownRainfall-1.0.0":
                case "autodesk.aec.water:rainfall.knownRainfall.rainfall-1.0.0":
                    // StormDetails keeps the first event for each distinct stormDetail wrapper,
                    // then keeps only inner details of the known storm-detail type. Events holding
                    // any other detail type are left out of this list.
                    exportData.rainfalls.Add(new Autodesk_aec_water_rainfall_knownRainfall_1_0_0_infoObj
                        {
                            // NOTE: Hardcode to add increase rainfall value of 0 to satisfy SSM requirements.
                            // SSM assumes that the rainfall provided in export format 0 has this value as a
                            // marker for seeing if the rainfall values are actually an increase value.
                            Value = new Autodesk_aec_water_rainfall_knownRainfall_1_0_0
                            {
                                Guid = rainfall.id,
                                VersionGUID = rainfall.id,
                                Label = rainfall.rainfallLabel,
                                StormDetails = rainfall.rainfallEvents
                                    .DistinctBy(x => x.stormDetail)
                                    .Where(x => x != null)
                                    .Where(x => x.stormDetail.stormDetail is Autodesk_aec_water_rainfall_knownRainfall_knownStormDetail_1_0_0)
                                    .Select(x => x.stormDetail.stormDetail as Autodesk_aec_water_rainfall_knownRainfall_knownStormDetail_1_0_0).ToList(),
                                IncreaseRainfalls = new List<Autodesk_aec_water_rainfall_increaseRainfall_1_0_0>
                                {
                                    new()
                                    {
                                        // A new random guid is created on every export, so two
                                        // exports of the same set differ here.
                                        Guid = Guid.NewGuid().ToString(),
                                        IncreaseRainfallValue = 0d
                                    }
                                }
                            }
                        }
                    );
                    break;
                default:
                    // Sets already appended before this point stay in exportData, but the caller
                    // never returns it.
                    throw new NotImplementedException("Rainfall export not supported for rainfall type " + rainfall.rainfallType);
            }

            // The indexer replaces any entry left by an earlier set with the same id. Events are
            // keyed by the inner detail Guid, so ToDictionary throws if two distinct wrappers
            // carry the same inner Guid.
            metadata.rainfalls[rainfall.id] = new RainfallMetadata0
            {
                events = rainfall.rainfallEvents
                    .DistinctBy(x => x.stormDetail).Where(x => x != null)
                    .Select(x => new
                    {
                        Key = x.stormDetail.stormDetail.Guid,
                        Value = new RainfallEventMetadata0
                        {
                            eventLabel = x.eventLabel,
                            useInAnalysis = x.stormDetail.useInAnalysis
                        }
                    })
                    .ToDictionary(x => x.Key, x => x.Value)
            };
        }
    }
}
