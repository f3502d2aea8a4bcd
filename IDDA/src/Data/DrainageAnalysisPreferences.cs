/*
 * Settings bundle for the drainage analysis view; language, unit system and server region must be
 * set when it is created, and every other member starts non-null.
 */
using Autodesk.Civil.IDDA.Mgd;
using Autodesk.Civil.IDDA.Data.Reporting;
using Autodesk.Civil.IDDA.Data.Utils;

namespace Autodesk.Civil.IDDA.Data;

internal class DrainageAnalysisPreferences
{
    public EnvironmentType envType { get; set; }
    public required string language { get; set; }
    public required string unitSystem { get; set; }
    public required string serverRegion { get; set; }
    public CivilUnits units { get; set; } = new();
    public object tableSettings { get; set; } = new { };
    public ReportPanelSettings reportPanelSettings { get; set; } = new();
    public string theme { get; set; } = string.Empty;
}
