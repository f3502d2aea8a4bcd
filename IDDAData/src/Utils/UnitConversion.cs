using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.Settings;

namespace Autodesk.Civil.IDDA.Data.Utils
{
    /// <summary>
    /// Converts values in the active drawing's units to the analysis model's units (metres, square
    /// metres, cubic metres, square kilometres) and reads the drawing's unit settings.
    /// </summary>
    public static class UnitConversion
    {
        private const double kInternationalFoot = 0.3048;
        private const double kUsSurveyFoot = 1200.0 / 3937.0;
        private const double kMillimetresPerInch = 25.4;
        private const double kMetresPerInch = 0.0254;

        public static DrawingUnitType GetDrawingUnit()
        {
            return CivilApplication.ActiveDocument.Settings.DrawingSettings.UnitZoneSettings.DrawingUnits;
        }

        /// <summary>True when the imperial drawing's foot is the international foot, not the US survey foot.</summary>
        public static bool IsInternationalFoot()
        {
            return CivilApplication.ActiveDocument.Settings.DrawingSettings.UnitZoneSettings.ImperialToMetricConversion
                == ImperialToMetricConversionType.InternationalFoot;
        }

        /// <summary>Metres per drawing unit: 1 for a metric drawing, the foot for an imperial one.</summary>
        private static double MetresPerDrawingUnit()
        {
            if (GetDrawingUnit() == DrawingUnitType.Meters)
            {
                return 1.0;
            }
            return IsInternationalFoot() ? kInternationalFoot : kUsSurveyFoot;
        }

        /// <summary>The units and precisions values are shown in, read from the drawing's settings on every call.</summary>
        public static CivilUnits GetCivilUnits()
        {
            return new CivilUnits(CivilApplication.ActiveDocument.Settings.DrawingSettings.AmbientSettings);
        }

        public static double ConvertValueToMetres(this double value)
        {
            return value * MetresPerDrawingUnit();
        }

        public static double ConvertValueToSqm(double value)
        {
            double factor = MetresPerDrawingUnit();
            return value * factor * factor;
        }

        public static double ConvertValueToM3(double value)
        {
            double factor = MetresPerDrawingUnit();
            return value * factor * factor * factor;
        }

        public static double ConvertValueToKm2(double value)
        {
            return ConvertValueToSqm(value) / 1.0e6;
        }

        /// <summary>
        /// A grade as the drawing holds it, rise over run (0.02), as the service takes it: the n of
        /// a 1:n slope (50). A zero grade stays zero.
        /// </summary>
        public static double ConvertSlopeToRiseRun(double value)
        {
            return value == 0.0 ? 0.0 : 1.0 / value;
        }

        /// <summary>
        /// A depth in millimetres as the drawing shows it: unchanged in a metric drawing, in inches
        /// in an imperial one.
        /// </summary>
        public static double ConvertValueToInches(double value)
        {
            return GetDrawingUnit() == DrawingUnitType.Meters ? value : value / kMillimetresPerInch;
        }

        /// <summary>
        /// A rate in metres per hour as the drawing shows it: unchanged in a metric drawing, in
        /// inches per hour in an imperial one.
        /// </summary>
        public static double ConvertValueToInchesPerHour(double value)
        {
            return GetDrawingUnit() == DrawingUnitType.Meters ? value : value / kMetresPerInch;
        }
    }
}
