/*
 * Brings rainfall data up to the newest data version through a chain of migration steps.
 * MigratorsMap lists the steps newest first, each with the version range it upgrades. A data
 * version is matched to one step, and steps then run from there down to index 0, each passing its
 * JSON on to the next. The no-argument entry point reads and writes the stored version and
 * migration record and reimports data when a step asks for it. The string entry point returns
 * migrated JSON to its caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Civil.IDDA.Data.Utils;
using Newtonsoft.Json;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement;

/// <summary>
/// Record of a migration run, saved under the storage metadata key: version pairs applied, start
/// and finish times, and the attempt count.
/// </summary>
internal class MigrationMetadata
{
    public List<(Version, Version)> fromTo { get; set; }
    public DateTime start { get; set; }
    public DateTime finish { get; set; }
    public int attempts { get; set; }
}

/// <summary>
/// Running state of one migration: steps applied, attempts, JSON so far, and whether any step asked
/// for a reimport.
/// </summary>
internal class MigrationResultInternal
{
    public List<(Version, Version)> fromTo { get; set; } = new();
    public int attempts { get; set; }
    public string rainfallData { get; set; } = string.Empty;
    public bool requiresUpdate { get; set; }
}

public class RainfallMigration : IRainfallMigration
{
    private IRainfallExport _rainfallExport;
    private IRainfallImport _rainfallImport;
    private StorageKeys _storageKeys;

    /// <summary>
    /// Entry 0 must be the newest step, because LatestDataVersion reads its target and the loop
    /// ends there. A new step therefore goes at the front, with its from equal to the current first
    /// entry's to.
    /// </summary>
    public readonly (Version from, Version to, IRainfallMigrationOperation migration)[] MigratorsMap;

    public RainfallMigration(IRainfallExport rainfallExport, IRainfallImport rainfallImport,
        StorageKeys storageKeys)
    {
        _rainfallExport = rainfallExport;
        _rainfallImport = rainfallImport;
        _storageKeys = storageKeys;
        MigratorsMap = new[]
        {
            (new Version(2025, 4, 24, 0), new Version(2025, 6, 13, 0), (IRainfallMigrationOperation)new Migrator20250424000To20250613000()),
            (new Version(2025, 2, 25, 0), new Version(2025, 4, 24, 0), new Migrator20250225000To20250424000()),
            (new Version(0, 6), new Version(2025, 2, 25, 0), new Migrator06To20250225000()),
            (new Version(0, 0), new Version(0, 6), new Migrator00To06())
        };
    }

    public Version LatestDataVersion => MigratorsMap[0].to;

    /// <summary>
    /// Stored data newer than this code throws before anything is written. In every other case, the
    /// migration record and the newest version are saved. When no migration ran, that record holds
    /// an empty step list and attempts 1.
    /// </summary>
    public void MigrateRainfallData()
    {
        int attempts = 1;
        var fromTo = new List<(Version, Version)>();
        var start = DateTime.Now;
        var dataVersion = Version.Parse(GetLatestDataVersionInNod());

        if (dataVersion < LatestDataVersion)
        {
            var rainfallData = JsonConvert.SerializeObject(_rainfallExport.ExportRainfallSets());
            var result = MigrateRainfallDataInternal(rainfallData, dataVersion);
            fromTo = result.fromTo;
            attempts = result.attempts;
            if (result.requiresUpdate)
            {
                // The reimport overwrites all stored sets and patterns. ImportRainfallSets
                // migrates the text again, but its metadata version is now the newest, so that
                // pass leaves it unchanged.
                _rainfallImport.ImportRainfallSets(result.rainfallData, true);
            }
        }
        else if (dataVersion > LatestDataVersion)
        {
            throw new RainfallMigrationException($"Plugin RainfallVersion ({LatestDataVersion}) is not compatible with Data PluginVersion ({dataVersion})");
        }

        var finish = DateTime.Now;
        SaveMetadataInNod(fromTo, start, finish, attempts);
        SaveLatestDataVersionInNod(LatestDataVersion);
    }

    public string MigrateRainfallData(string rainfallData)
    {
        // Only the base format is read here, to get the version from its metadata before the
        // full format is parsed.
        var exportFormat = JsonConvert.DeserializeObject<RainfallExportFormatBase>(rainfallData) ??
                       throw new RainfallMigrationException("Metadata deserialization error");

        var dataVersion = exportFormat.metadata.nodVersion;
        if (dataVersion < LatestDataVersion)
        {
            var result = MigrateRainfallDataInternal(rainfallData, dataVersion);
            return result.rainfallData;
        }
        else if (dataVersion > LatestDataVersion)
        {
            throw new RainfallMigrationException($"Plugin RainfallVersion ({LatestDataVersion}) is not compatible with Data PluginVersion ({dataVersion})");
        }

        return rainfallData;
    }

    private MigrationResultInternal MigrateRainfallDataInternal(string rainfallData, Version dataVersion)
    {
        var result = new MigrationResultInternal()
        {
            rainfallData = rainfallData
        };

        // Example: data at 0.0 matches index 3, the 0.0 to 0.6 step, so attempts is 4 and steps 3,
        // 2, 1 and 0 run in that order. If no range holds the version, the index is -1, the loop
        // is skipped and the input comes back with attempts 0.
        var index = FindNearestVersionIndex(dataVersion);
        result.attempts = index + 1;
        while (index >= 0)
        {
            var from = MigratorsMap.ElementAtOrDefault(index).from ?? dataVersion;
            var to = MigratorsMap.ElementAtOrDefault(index).to ?? dataVersion;
            result.fromTo.Add((from, to));
            try
            {
                // The post-decrement moves on to the next newer step. requiresUpdate is OR-ed, so
                // one step asking for a reimport is enough.
                var operationResult = MigratorsMap[index--].migration.Migrate(result.rainfallData);
                result.rainfallData = operationResult.rainfallData;
                result.requiresUpdate |= operationResult.requiresUpdate;
            }
            catch (Exception)
            {
                throw new RainfallMigrationException($"Failed to migrate from version {from} to {to}");
            }
        }

        return result;
    }

    private string GetLatestDataVersionInNod()
    {
        // When nothing is stored, the version is taken as 0.0, so the full chain runs.
        return DatabaseUtils.WithTransactionReturn(() => DatabaseUtils.LoadDataFromNod<string>(_storageKeys.GetNodVersionKey())) ?? "0.0";
    }

    private void SaveLatestDataVersionInNod(Version version)
    {
        DatabaseUtils.WithTransactionVoid(() => DatabaseUtils.SaveDataToNod(version, _storageKeys.GetNodVersionKey()));
    }

    private void SaveMetadataInNod(List<(Version, Version)> fromTo, DateTime start, DateTime finish, int attempts)
    {
        var metadata = new MigrationMetadata()
        {
            fromTo = fromTo,
            start = start,
            finish = finish,
            attempts = attempts
        };
        DatabaseUtils.WithTransactionVoid(() => DatabaseUtils.SaveDataToNod(metadata, _storageKeys.GetNodMetadataKey()));
    }

    /// <summary>
    /// A range includes its from and excludes its to. For 0.6 the match is therefore index 2, not
    /// index 3, whose to is 0.6.
    /// </summary>
    private int FindNearestVersionIndex(Version version)
    {
        return MigratorsMap
            .Select((migrator, index) => new { migrator, index })
            .FirstOrDefault(x => x.migrator.from <= version && x.migrator.to > version)?.index ?? -1;
    }
}
