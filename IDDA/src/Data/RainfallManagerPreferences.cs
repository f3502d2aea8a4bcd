/*
 * Holds unit system, theme and language strings plus a free-form ui object, all non-null by
 * default.
 */
namespace Autodesk.Civil.IDDA.Data;

internal class RainfallManagerPreferences
{
    public string unitSystem { get; set; } = string.Empty;
    public string theme { get; set; } = string.Empty;
    public string language { get; set; } = string.Empty;
    public object ui { get; set; } = new { };
}
