namespace Autodesk.Civil.IDDA.Data.RainfallManagement;

/// <summary>
/// Input Increase Rainfall class
/// </summary>
public class IncreaseRainfall
{
    /// <summary> Increase Rainfall ID</summary>
    public string guid { get; set; } = "increase-rainfall-id1";

    /// <summary> Increase Rainfall value</summary>
    public double increaseRainfallValue { get; set; }
}
