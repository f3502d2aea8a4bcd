/*
 * Defines the migration steps that RainfallMigration chains. Each step parses the JSON, sets
 * metadata.nodVersion to its target version through MigrationHelper, and returns compact JSON.
 * Only the step to 0.6 also changes storage, deleting the stored analysis criteria, and only that
 * step asks for a reimport.
 */
using System;
using Autodesk.Civil.IDDA.Data.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement;

internal static class MigrationHelper
{
    /// <summary>
    /// Edits the object in place and returns that same object. Data without a "metadata" token
    /// throws RainfallMigrationException.
    /// </summary>
    public static JObject BumpVersion(JObject rainfallData, Version newVersion)
    {
        var metadata = rainfallData["metadata"] ?? throw new RainfallMigrationException("Metadata deserialization error");
        metadata["nodVersion"] = newVersion.ToString();
        return rainfallData;
    }
}

public class Migrator00To06 : IRainfallMigrationOperation
{
    public RainfallMigrationResult Migrate(string rainfallData)
    {
        var data = MigrationHelper.BumpVersion(JObject.Parse(rainfallData), new Version(0, 6));
        // The stored analysis criteria are removed in a transaction of their own, separate from
        // the rainfall data.
        DatabaseUtils.WithTransactionVoid(() => DatabaseUtils.DeleteDataInNod(DatabaseUtils.kAnalysisCriteriaKey));
        return new RainfallMigrationResult
        {
            rainfallData = data.ToString(Formatting.None),
            requiresUpdate = true
        };
    }
}

public class Migrator06To20250225000 : IRainfallMigrationOperation
{
    public RainfallMigrationResult Migrate(string rainfallData)
    {
        // Apart from the version number, this step leaves the data as it is, so no reimport is
        // requested.
        var data = MigrationHelper.BumpVersion(JObject.Parse(rainfallData), new Version(2025, 2, 25, 0));
        return new RainfallMigrationResult
        {
            rainfallData = data.ToString(Formatting.None),
            requiresUpdate = false
        };
    }
}

public class Migrator20250225000To20250424000 : IRainfallMigrationOperation
{
    public RainfallMigrationResult Migrate(string rainfallData)
    {
        var data = MigrationHelper.BumpVersion(JObject.Parse(rainfallData), new Version(2025, 4, 24, 0));
        return new RainfallMigrationResult
        {
            rainfallData = data.ToString(Formatting.None),
            requiresUpdate = false
        };
    }
}

public class Migrator20250424000To20250613000 : IRainfallMigrationOperation
{
    public RainfallMigrationResult Migrate(string rainfallData)
    {
        var data = MigrationHelper.BumpVersion(JObject.Parse(rainfallData), new Version(2025, 6, 13, 0));
        return new RainfallMigrationResult
        {
            rainfallData = data.ToString(Formatting.None),
            requiresUpdate = false
        };
    }
}
