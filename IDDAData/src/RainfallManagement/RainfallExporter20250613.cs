/*
 * Produces the 2025-06-13 export by running the 2025-04-24 exporter and adding custom
 * distributions. The rainfall list and per-set metadata are reused from the older export object,
 * not copied. Every temporal pattern in the repository is written twice, keyed by pattern id: its
 * profile type and time rains go to the export body, and its label and rainfall go to the
 * metadata.
 */
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Autodesk.Civil.IDDA.Data.RainfallManagement;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    internal class RainfallExporter20250613 : IRainfallExportOperation
    {
        public RainfallExportFormatBase ExportRainfallSets(IRainfallRepository rainfallRepository)
        {
            // Materialized once because the patterns are enumerated twice below. ToDictionary
            // throws if two patterns share an id.
            var patterns = rainfallRepository.GetAllTemporalPatterns().ToList();
            var exportData = new RainfallExportFormat2025_06_13();

            var exporter2025_04_24 = new RainfallExporter20250424();
            // The cast holds because the older exporter returns this concrete type, and its
            // metadata likewise casts to RainfallExportMetadata0 further down.
            var export2025_04_24 = (RainfallExportFormat2025_04_24)exporter2025_04_24.ExportRainfallSets(rainfallRepository);

            exportData.rainfalls = export2025_04_24.rainfalls;

            exportData.customDistributions = patterns.ToDictionary(
                pattern => pattern.id,
                pattern => new Autodesk_aec_water_distributionBasedRainfallTemporalPattern_1_0_0()
                { ProfileType = pattern.profileType, TimeRains = pattern.timeRains });

            var export2025_04_24_metadata = (RainfallExportMetadata0)export2025_04_24.metadata;

            var exportMetadata = new RainfallExportMetadata2025_06_13()
            {
                customDistributions = patterns.ToDictionary(
                    pattern => pattern.id,
                    pattern => new CustomDistributionsMetadata0() { label = pattern.label, rainfall = pattern.rainfall }),
                rainfalls = export2025_04_24_metadata.rainfalls
            };

            exportData.metadata = exportMetadata;

            return exportData;
        }

        /// <summary>
        /// Only the rainfall sets are filtered by the given ids, and custom distributions still
        /// include every pattern in the repository.
        /// </summary>
        public RainfallExportFormatBase ExportRainfallSets(IRainfallRepository rainfallRepository, IEnumerable<string> rainfallIds)
        {
            var patterns = rainfallRepository.GetAllTemporalPatterns().ToList();
            var exportData = new RainfallExportFormat2025_06_13();

            var exporter2025_04_24 = new RainfallExporter20250424();
            var export2025_04_24 = (RainfallExportFormat2025_04_24)exporter2025_04_24.ExportRainfallSets(rainfallRepository, rainfallIds);

            exportData.rainfalls = export2025_04_24.rainfalls;

            exportData.customDistributions = patterns.ToDictionary(
                pattern => pattern.id,
                pattern => new Autodesk_aec_water_distributionBasedRainfallTemporalPattern_1_0_0()
                { ProfileType = pattern.profileType, TimeRains = pattern.timeRains });

            var export2025_04_24_metadata = (RainfallExportMetadata0)export2025_04_24.metadata;

            var exportMetadata = new RainfallExportMetadata2025_06_13()
            {
                customDistributions = patterns.ToDictionary(
                    pattern => pattern.id,
                    pattern => new CustomDistributionsMetadata0() { label = pattern.label, rainfall = pattern.rainfall }),
                rainfalls = export2025_04_24_metadata.rainfalls
            };

            exportData.metadata = exportMetadata;

            return exportData;
        }
    }
}
