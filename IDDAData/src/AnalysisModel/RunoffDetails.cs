/*
 * Holds the runoff method of a catchment inflow: each subclass copies from a Civil 3D Catchment
 * the values its method uses, converting lengths, depths and slopes through UnitConversion and the
 * two shared helpers of the base. The base keeps the impervious percentage and urban creep that
 * every method carries, and each reader sets those two itself before its own fields.
 * TOCRunoffDetails only carries values and has no reader. Where the catchment gives no text value,
 * the reader keeps the property's current value or a named enum default.
 */
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.IDDA.Data.Utils;

// Units: percentages 0-100, times in minutes (time of concentration of the time-area method in
// seconds), depths in millimetres, widths in metres, infiltration rates in metres per hour, slopes
// as the n of 1:n
namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    /// <summary>
    /// The runoff method of an inflow; a catchment with a method the service does not take keeps
    /// this plain base.
    /// </summary>
    public class RunoffDetails
    {
        /// <summary>Impervious percentage.</summary>
        public double pimp { get; set; }
        public double urbanCreep { get; set; }

        /// <summary>A depth in drawing units in millimetres.</summary>
        protected static double Millimetres(double value)
        {
            // Converts to metres first and then scales by 1000: a value that UnitConversion turns
            // into 0.025 m is returned as 25.
            return UnitConversion.ConvertValueToMetres(value) * 1000.0;
        }

        /// <summary>The catchment's time of concentration (hours) in minutes.</summary>
        protected static double TocMinutes(Catchment catchment)
        {
            // Multiplies by 60 with no unit conversion, so 0.5 becomes 30 and 1.25 becomes 75.
            return catchment.TimeOfConcentration * 60.0;
        }
    }

    /// <summary>The SCS unit hydrograph method.</summary>
    public class SCSRunoffDetails : RunoffDetails
    {
        public int shapeFactor { get; set; }
        public double toc { get; set; }
        /// <summary>"Depth" or "Fraction".</summary>
        public string initAbstractionType { get; set; } = "Depth";
        public double initAbstractionDepth { get; set; }
        public double initAbstractionFraction { get; set; }
        public double pCurveNumber { get; set; }
        /// <summary>"CURVILINEAR" or "TRIANGULAR".</summary>
        public string shapeType { get; set; } = "CURVILINEAR";

        public void readFromDatabase(Catchment catchment)
        {
            pimp = catchment.ImperviousPercentage;
            urbanCreep = catchment.UrbanCreep;
            // Convert.ToInt32 rounds a fractional shape factor to the nearest integer, with halves
            // going to the even neighbour, so 2.5 gives 2 and 3.5 gives 4, instead of truncating.
            shapeFactor = System.Convert.ToInt32(catchment.ShapeFactor);
            toc = TocMinutes(catchment);
            // A null type keeps the property's current value, which on a new object is "Depth";
            // shapeType below works the same way with "CURVILINEAR".
            initAbstractionType = catchment.InitialAbstractionType ?? initAbstractionType;
            initAbstractionDepth = Millimetres(catchment.InitialAbstractionDepth);
            initAbstractionFraction = catchment.InitialAbstractionFraction;
            pCurveNumber = catchment.CurveNumber;
            shapeType = catchment.HydrographShape ?? shapeType;
        }
    }

    /// <summary>The time-area (time of concentration) method.</summary>
    public class TOCRunoffDetails : RunoffDetails
    {
        public double cv { get; set; }
        /// <summary>Seconds.</summary>
        public double timeOfConcentration { get; set; }
    }

    /// <summary>The Santa Barbara unit hydrograph method.</summary>
    public class SBUHRunoffDetails : RunoffDetails
    {
        public double toc { get; set; }
        public double pCurveNumber { get; set; }

        public void readFromDatabase(Catchment catchment)
        {
            pimp = catchment.ImperviousPercentage;
            urbanCreep = catchment.UrbanCreep;
            toc = TocMinutes(catchment);
            pCurveNumber = catchment.CurveNumber;
        }
    }

    /// <summary>The SWMM runoff method with its infiltration method.</summary>
    public class SWMMRunoffDetails : RunoffDetails
    {
        /// <summary>
        /// InternalRouting and InfiltrationMethod are matched by name, ignoring case, against the
        /// catchment's strings in readFromDatabase, so renaming a member changes which stored
        /// values are accepted.
        /// </summary>
        public enum InternalRouting
        {
            Direct,
            ToPervious,
            ToImpervious
        }

        public enum InfiltrationMethod
        {
            Horton,
            ModifiedHorton,
            GreenAmpt,
            ModifiedGreenAmpt,
            SCSCurveNumber
        }

        public double averageSlope { get; set; }
        public double equivalentWidth { get; set; }
        public double routingPercentage { get; set; }
        public double imperviousManningsRoughness { get; set; }
        public double imperviousDepressionDepth { get; set; }
        public double imperviousNoDepression { get; set; }
        public double perviousManningsRoughness { get; set; }
        public double perviousDepressionDepth { get; set; }
        public double maxInfiltrationRate { get; set; }
        public double minInfiltrationRate { get; set; }
        public double maxInfiltrationVolume { get; set; }
        public double hortonDryingTime { get; set; }
        public double decayConstant { get; set; }
        public double conductivity { get; set; }
        public double initDeficit { get; set; }
        public double suctionHead { get; set; }
        public double pCurveNumber { get; set; }
        public double scsDryingTime { get; set; }
        public InternalRouting internalRouting { get; set; }
        public InfiltrationMethod infiltrationMethod { get; set; }

        public void readFromDatabase(Catchment catchment)
        {
            pimp = catchment.ImperviousPercentage;
            urbanCreep = catchment.UrbanCreep;
            averageSlope = UnitConversion.ConvertSlopeToRiseRun(catchment.AverageSlope);
            equivalentWidth = UnitConversion.ConvertValueToMetres(catchment.EquivalentWidth);
            routingPercentage = catchment.RoutingPercentage;
            imperviousManningsRoughness = catchment.ImperviousManningsRoughness;
            imperviousDepressionDepth = Millimetres(catchment.ImperviousDepressionDepth);
            imperviousNoDepression = catchment.ImperviousNoDepression;
            perviousManningsRoughness = catchment.PerviousManningsRoughness;
            perviousDepressionDepth = Millimetres(catchment.PerviousDepressionDepth);
            // Only the length part of each rate is converted; its time base is left as stored, as
            // is conductivity's below.
            maxInfiltrationRate = UnitConversion.ConvertValueToMetres(catchment.MaxInfiltrationRate);
            minInfiltrationRate = UnitConversion.ConvertValueToMetres(catchment.MinInfiltrationRate);
            maxInfiltrationVolume = Millimetres(catchment.MaxInfiltrationVolume);
            hortonDryingTime = catchment.HortonDryingTime;
            decayConstant = catchment.DecayConstant;
            conductivity = UnitConversion.ConvertValueToMetres(catchment.Conductivity);
            initDeficit = catchment.InitialDeficit;
            suctionHead = Millimetres(catchment.SuctionHead);
            pCurveNumber = catchment.CurveNumber;
            scsDryingTime = catchment.ScsDryingTime;
            // Parsing ignores case, so "toimpervious" gives ToImpervious, and a null string falls
            // back to Direct (Horton on the next line); a string that names no member, such as
            // "Diffuse", makes Enum.Parse throw ArgumentException and the read stops there.
            internalRouting = Enum.Parse<InternalRouting>(catchment.InternalRouting ?? nameof(InternalRouting.Direct), true);
            infiltrationMethod = Enum.Parse<InfiltrationMethod>(catchment.InfiltrationMethod ?? nameof(InfiltrationMethod.Horton), true);
        }
    }
}
