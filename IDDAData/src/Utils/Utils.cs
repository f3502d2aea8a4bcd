using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Microsoft.Win32;

namespace Autodesk.Civil.IDDA.Data.Utils
{
    public static class Utils
    {
        /// <summary>
        /// The model of the storm water control id: a Pond or an UndergroundStorage by the
        /// object's class, null for any other kind.
        /// </summary>
        public static StormWaterControl? CreateStormWaterControl(ObjectId id)
        {
            if (id.ObjectClass == RXObject.GetClass(typeof(Autodesk.Civil.DatabaseServices.Pond)))
            {
                return new Pond(id);
            }
            if (id.ObjectClass == RXObject.GetClass(typeof(Autodesk.Civil.DatabaseServices.UndergroundStorage)))
            {
                return new UndergroundStorage(id);
            }
            return null;
        }

        /// <summary>
        /// Reads the service region that the SaveIDDAServiceRegion callback writes under the current
        /// user's product profile. Null when the registry, the key or the value is missing.
        /// </summary>
        public static string? ReadServiceRegionFromRegistry()
        {
            string userRegistryKeyPath = HostApplicationServices.Current.UserRegistryProductRootKey + "\\FixedProfile\\General";
            return Registry.CurrentUser?.OpenSubKey(userRegistryKeyPath)?.GetValue("IDDAServiceRegion")?.ToString();
        }
    }
}
