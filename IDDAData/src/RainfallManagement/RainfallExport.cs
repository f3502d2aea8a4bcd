/*
 * Exports rainfall sets by reading the data version stored in the NOD inside a transaction and
 * picking the newest exporter whose version does not exceed it. It then hands either a full export
 * or an export of chosen ids to that exporter, along with the shared repository. Finally it stamps
 * the result's metadata with the NOD version that was read.
 */
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;
using Autodesk.Civil.IDDA.Data.Utils;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement;

/// <summary>
/// Access point for exporting the rainfall information from the NOD.
/// </summary>
public class RainfallExport(IRainfallRepository rainfallRepository, StorageKeys storageKeys) : IRainfallExport {
   private readonly IRainfallRepository rainfallRepository = rainfallRepository;
   private readonly StorageKeys storageKeys = storageKeys;

   /// <summary>
   /// Ordered newest first so index 0 is the latest exporter. GetBestExporterIndex sorts on its
   /// own, so this order only matters for LatestExporterVersion.
   /// </summary>
   private readonly (Version version, IRainfallExportOperation operation)[] ExportMap = [
      (new (2025, 6, 13, 0), new RainfallExporter20250613()),
      (new (2025, 4, 24, 0), new RainfallExporter20250424()),
      (new (0, 6), new RainfallExporter06()),
      (new (0, 0), new RainfallExporter00())
   ];

   public Version LatestExporterVersion => ExportMap[0].version;

   public RainfallExportFormatBase ExportRainfallSets() {
      // A NOD with no stored version counts as "0.0", and a malformed string makes Version.Parse
      // throw.
      Version currentDataVersion = Version.Parse(GetLatestDataVersionInNod());
      var exporterIndex = GetBestExporterIndex(currentDataVersion);

      var exportResult = ExportMap[exporterIndex].operation.ExportRainfallSets(rainfallRepository);
      // The metadata records the NOD's version, not the exporter's version.
      exportResult.metadata.nodVersion = currentDataVersion;

      return exportResult;
   }

   public RainfallExportFormatBase ExportRainfallSets(IEnumerable<string> rainfallIds) {
      Version currentDataVersion = Version.Parse(GetLatestDataVersionInNod());
      var exporterIndex = GetBestExporterIndex(currentDataVersion);

      var exportResult = ExportMap[exporterIndex].operation.ExportRainfallSets(rainfallRepository, rainfallIds);
      exportResult.metadata.nodVersion = currentDataVersion;

      return exportResult;
   }

   private string GetLatestDataVersionInNod() {
      var versionString = DatabaseUtils.WithTransactionReturn(() =>
         DatabaseUtils.LoadDataFromNod<string>(storageKeys.GetNodVersionKey())
      );

      return versionString ?? "0.0";
   }

   /// <summary>
   /// Returns the original array index of the highest entry not above the given version. For
   /// example, with 2025.5.1 the 2025.6.13.0 entry is skipped and 2025.4.24.0 gives index 1. The
   /// 0.0 entry catches anything below 0.6.
   /// </summary>
   private int GetBestExporterIndex(Version providedVersion) {
      return ExportMap
         .Select((entry, index) => new { version = entry.version, index })
         .OrderByDescending(x => x.version)
         .First(x => providedVersion >= x.version)
         .index;
   }
}

/// <summary>
/// Provides a factory method for creating instances of <see cref="RainfallExport"/>.
/// </summary>
public static class RainfallExportFactory {
   /// <summary>
   /// Creates an instance of <see cref="IRainfallExport"/>.
   /// </summary>
   /// <returns>An instance of <see cref="IRainfallExport"/>.</returns>
   public static IRainfallExport Create() {
      var storageKeys = new StorageKeys();
      return new RainfallExport(RainfallRepositoryFactory.Create(), storageKeys);
   }
}
