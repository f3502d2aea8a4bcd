namespace Autodesk.Civil.IDDA.Data.RainfallManagement;

/// <summary> Rainfall Input class</summary>
public class BaseRainfall
{
    /// <summary> Rainfall ID</summary>
    public string guid { get; set; } = "testGUID";

    /// <summary> Rainfall label from rainfall input Id</summary>
    public string label { get; set; } = "rainfall";

    /// <summary>
    /// Defaults to a fixed string, so every unset instance shares the same version id.
    /// </summary>
    public string versionGUID { get; set; } = "versionguid1";
}
