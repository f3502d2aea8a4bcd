/*
 * Converts stored rainfall sets into the 2025-04-24 export format. Both public overloads fetch
 * sets from the repository, all of them or only the requested ids, then pass each set to
 * ExportRainfall. ExportRainfall appends one typed rainfall object to the export list and records
 * that set's event metadata in a separate object keyed by set id. The metadata is attached to the
 * export only after every set is processed, and an unsupported rainfall type stops the export by
 * throwing.
 */
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Autodesk.Civil.IDDA.Data.RainfallManagement;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    internal class RainfallExporter20250424 : IRainfallExportOperation
    {
        public RainfallExportFormatBase ExportRainfallSets(IRainfallRepository rainfallRepository)
        {
            var sets = rainfallRepository.GetRainfallSets();

            RainfallExportFormat2025_04_24 exportData = new();
            RainfallExportMetadata0 exportMetadata = new();

            foreach (RainfallSetOutput rainfall in sets)
                ExportRainfall(exportData, exportMetadata, rainfall);

            exportData.metadata = exportMetadata;

            return exportData;
        }

        /// <summary>
        /// Same flow as the full export, but the repository decides which sets match the given ids,
        /// and the metadata covers only the sets it returns.
        /// </summary>
        public RainfallExportFormatBase ExportRainfallSets(IRainfallRepository rainfallRepository, IEnumerable<string> rainfallIds)
        {
            var sets = rainfallRepository.GetRainfallSets(rainfallIds);

            var exportData = new RainfallExportFormat2025_04_24();
            var exportMetadata = new RainfallExportMetadata0();

            foreach (RainfallSetOutput rainfall in sets)
                ExportRainfall(exportData, exportMetadata, rainfall);

            exportData.metadata = exportMetadata;

            return exportData;
        }

        private void ExportRainfall(RainfallExportFormat2025_04_24 exportData, RainfallExportMetadata0 metadata, RainfallSetOutput rainfall)
        {
            // The type string decides which storm detail class is kept, and two known-rainfall
            // type strings share one mapping.
            switch (rainfall.rainfallType)
            {
                case "autodesk.aec.water:rainfall.knownRainfall-1.0.0":
                case "autodesk.aec.water:rainfall.knownRainfall.rainfall-1.0.0":
                {
                    // Events are deduplicated by storm detail reference, and only storm details of
                    // the known-rainfall class are kept, so details of other classes are left out
                    // of StormDetails. The set id serves as both Guid and VersionGUID. A single
                    // increase entry with value 0.0 and a newly generated Guid is added, so
                    // repeated exports of the same set differ in that Guid.
                    exportData.rainfalls.Add(new Autodesk_aec_water_rainfall_knownRainfall_1_0_0_infoObj()
                    {
                        Value =
                        new Autodesk_aec_water_rainfall_knownRainfall_1_0_0()
                        {
                            Guid = rainfall.id,
                            VersionGUID = rainfall.id,
                            Label = rainfall.rainfallLabel,
                            StormDetails = rainfall.rainfallEvents
                            .DistinctBy(x => x.stormDetail)
                            .Where(x => x != null)
                            .Where(x => x.stormDetail.stormDetail is Autodesk_aec_water_rainfall_knownRainfall_knownStormDetail_1_0_0)
                            .Select(x => x.stormDetail.stormDetail as Autodesk_aec_water_rainfall_knownRainfall_knownStormDetail_1_0_0)
                            .ToList(),
                            IncreaseRainfalls = [new() { Guid = Guid.NewGuid().ToString(), IncreaseRainfallValue = 0.0d }]
                        }
                    });
                    break;
                }
                case "autodesk.aec.water:distributionBasedRainfall-1.0.0":
                {
                    // Same mapping as the known-rainfall case, but it keeps only
                    // distribution-based storm details.
                    exportData.rainfalls.Add(new Autodesk_aec_water_distributionBasedRainfall_1_0_0_infoObj()
                    {
                        Value =
                        new Autodesk_aec_water_distributionBasedRainfall_1_0_0()
                        {
                            Guid = rainfall.id,
                            VersionGUID = rainfall.id,
                            Label = rainfall.rainfallLabel,
                            StormDetails = rainfall.rainfallEvents
                            .DistinctBy(x => x.stormDetail)
                            .Where(x => x != null)
                            .Where(x => x.stormDetail.stormDetail is Autodesk_aec_water_distributionBasedRainfallStormDetail_1_0_0)
                            .Select(x => x.stormDetail.stormDetail as Autodesk_aec_water_distributionBasedRainfallStormDetail_1_0_0)
                            .ToList(),
                            IncreaseRainfalls = [new() { Guid = Guid.NewGuid().ToString(), IncreaseRainfallValue = 0.0d }]
                        }
                    });
                    break;
                }
                // Any other type throws, which ends the whole export, and sets processed earlier
                // are not returned.
                default:
                    throw new NotImplementedException("Rainfall export not supported for rainfall type " + rainfall.rainfallType);
            }

            // Metadata is filled for every distinct event regardless of the type filter above,
            // keyed by storm detail Guid, so two distinct details sharing a Guid make ToDictionary
            // throw. Assigning by set id means a repeated id replaces the earlier metadata entry,
            // while the rainfalls list keeps both objects.
            metadata.rainfalls[rainfall.id] = new()
            {
                events = rainfall.rainfallEvents.DistinctBy(x => x.stormDetail)
                .Where(x => x != null)
                .Select(x => new { key = x.stormDetail.stormDetail.Guid, value = new RainfallEventMetadata0() { eventLabel = x.eventLabel, useInAnalysis = x.stormDetail.useInAnalysis } })
                .ToDictionary(x => x.key, x => x.value)
            };
        }
    }
}
