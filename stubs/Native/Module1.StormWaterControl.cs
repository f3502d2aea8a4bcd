// Stand-in for the CAD host's native stormwater-control functions (ponds, underground storages), compiled into CivilDatabaseServices: reads the in-memory drawing's data.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using HostStandIn;

internal static unsafe partial class Module1
{
    private static StormWaterControlData Swc(void* p) => NativeHeap.Data<StormWaterControlData>(p);

    internal static Point3d SwcLocation(BelretecDbStormWaterControl* p) => Swc(p).Location;
    internal static IEnumerable<InletDetail> SwcInletDetails(BelretecDbStormWaterControl* p) => Swc(p).InletDetails.ToList();
    internal static IEnumerable<OutletDetail> SwcOutletDetails(BelretecDbStormWaterControl* p) => Swc(p).OutletDetails.ToList();
    internal static OutfallDetail SwcOutfallDetail(BelretecDbStormWaterControl* p) => Swc(p).OutfallDetail;
    internal static ObjectIdCollection SwcInflowPipes(BelretecDbStormWaterControl* p) => new ObjectIdCollection(Swc(p).InflowPipes.ToArray());
    internal static ObjectIdCollection SwcOutflowPipes(BelretecDbStormWaterControl* p) => new ObjectIdCollection(Swc(p).OutflowPipes.ToArray());
    internal static double SwcExceedanceLevel(BelretecDbStormWaterControl* p) => Swc(p).ExceedanceLevel;
    internal static double SwcBaseLevel(BelretecDbStormWaterControl* p) => Swc(p).BaseLevel;
    internal static double SwcDepthAboveBase(BelretecDbStormWaterControl* p) => Swc(p).DepthAboveBase;
    internal static double SwcSideInfiltrationRate(BelretecDbStormWaterControl* p) => Swc(p).SideInfiltrationRate;
    internal static double SwcSafetyFactor(BelretecDbStormWaterControl* p) => Swc(p).SafetyFactor;

    internal static bool StorageIsConceptual(void* p) => Swc(p).IsConceptual;
    internal static IEnumerable<StageStorageItem> StorageStageStorage(void* p) => Swc(p).StageStorage.ToList();
    internal static StormWaterControlVelocityType StorageVelocityType(void* p) => Swc(p).VelocityType;
    internal static StormWaterControlPerimeterType StoragePerimeterType(void* p) => Swc(p).PerimeterType;
    internal static double StorageLength(void* p) => Swc(p).Length;
    internal static double StorageFreeboard(void* p) => Swc(p).Freeboard;
    internal static double StorageInitialDepth(void* p) => Swc(p).InitialDepth;
    internal static double StorageBaseInfiltrationRate(void* p) => Swc(p).BaseInfiltrationRate;
    internal static double StorageRoughness(void* p) => Swc(p).Roughness;
    internal static double StoragePorosity(void* p) => Swc(p).Porosity;
}
