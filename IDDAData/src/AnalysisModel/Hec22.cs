using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.IDDA.Data.Utils;

// Units: Meters(m), Square meters(m2), Cubic meters(m3), Cubic meters per seconds(m3/s), Kilopascal(kPa), degrees(°)
namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    /// <summary>
    /// The HEC-22 data of an inlet structure: its kind (curb, grate, combination), its opening,
    /// the gutter and road it takes water from, and where bypassing flow goes. Slopes are the n of
    /// 1:n, the local depression is in millimetres.
    /// </summary>
    public class Hec22 : InletDetail
    {
        private const double kM_TO_MM = 1000.0;

        /// <summary>"Combination", "Curb", "Grate" or "Slotted".</summary>
        public string inletType { get; set; } = string.Empty;
        /// <summary>"OnGrade" or "InSag".</summary>
        public string location { get; set; } = string.Empty;
        public double? curbLength { get; set; }
        public double? curbHeight { get; set; }
        /// <summary>"Horizontal", "Inclined" or "Vertical".</summary>
        public string? throatAngle { get; set; }
        public double? grateLength { get; set; }
        public double? grateWidth { get; set; }
        /// <summary>"P30", "P50", "P50x100", "CurvedVane", "TiltBar4560", "TiltBar3085" or "Reticuline".</summary>
        public string? grateType { get; set; }
        public double clogging { get; set; }
        public double manningsn { get; set; }
        public double gutterCrossSlope { get; set; }
        public double gutterWidth { get; set; }
        public double longSlope { get; set; }
        public double roadCrossSlope { get; set; }
        public double depression { get; set; }
        public string? bypassConnectedItemGUID { get; set; }

        public Hec22() : base(ObjectId.Null) { }

        /// <summary>
        /// Reads the HEC-22 data of the inlet structure at attachmentPoint (in metres).
        /// </summary>
        public void readFromDatabase(Structure structure, Point3D attachmentPoint)
        {
            Hec22InletData inlet = structure.Hec22Inlet;
            name = structure.Name;
            this.attachmentPoint = attachmentPoint;
            capacityDetails = new NoRestriction();
            inletType = inlet.InletType;
            location = inlet.Location;
            curbLength = Metres(inlet.CurbLength);
            curbHeight = Metres(inlet.CurbHeight);
            throatAngle = inlet.ThroatAngle;
            grateLength = Metres(inlet.GrateLength);
            grateWidth = Metres(inlet.GrateWidth);
            grateType = inlet.GrateType;
            clogging = inlet.Clogging;
            manningsn = inlet.ManningsN;
            gutterCrossSlope = UnitConversion.ConvertSlopeToRiseRun(inlet.GutterCrossSlope);
            gutterWidth = UnitConversion.ConvertValueToMetres(inlet.GutterWidth);
            longSlope = UnitConversion.ConvertSlopeToRiseRun(inlet.LongitudinalSlope);
            roadCrossSlope = UnitConversion.ConvertSlopeToRiseRun(inlet.RoadCrossSlope);
            depression = UnitConversion.ConvertValueToMetres(inlet.LocalDepression) * kM_TO_MM;
            inletDestination = inlet.InletDestination.ToString();
            foreach (ObjectId objId in inlet.ConnectedObjectIds)
            {
                connectedItemsGUID.Add(DrainageSystemReader.getGuidFromObject(objId));
            }
            ObjectId bypassTarget = inlet.BypassTarget.IsNull ? structure.BypassTarget : inlet.BypassTarget;
            bypassConnectedItemGUID = bypassTarget.IsNull ? null : DrainageSystemReader.getGuidFromObject(bypassTarget);
        }

        private static double? Metres(double? value)
        {
            return value.HasValue ? UnitConversion.ConvertValueToMetres(value.Value) : null;
        }
    }
}
