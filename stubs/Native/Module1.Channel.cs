// Stand-in for the CAD host's native channel functions (Module1 of the channel wrappers), compiled into DatabaseServices: reads the in-memory drawing's channel data.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using HostStandIn;

internal static unsafe partial class Module1
{
    private static CrossSectionData Section(void* p) => NativeHeap.Get<CrossSectionData>(p);

    /// <summary>Type code of a cross section: 0 Trapezoidal, 1 Circular, 2 Triangular, 3 Rectangular, 4 Customed, 65535 Undefined.</summary>
    internal static int CrossSectionTypeCode(BelretecChannelDesignCrossSectionData* p) => Section(p).TypeCode;

    internal static double TrapezoidalBottomWidth(BelretecChannelDesignCrossSectionDataTrapezoidal* p) => Section(p).BottomWidth;
    internal static double TrapezoidalSideSlope(BelretecChannelDesignCrossSectionDataTrapezoidal* p) => Section(p).SideSlope;
    internal static double TrapezoidalDepth(BelretecChannelDesignCrossSectionDataTrapezoidal* p) => Section(p).Depth;
    internal static double RectangularWidth(BelretecChannelDesignCrossSectionDataRectangular* p) => Section(p).Width;
    internal static double RectangularHeight(BelretecChannelDesignCrossSectionDataRectangular* p) => Section(p).Height;
    internal static double CircularDiameter(BelretecChannelDesignCrossSectionDataCircular* p) => Section(p).Diameter;
    internal static double TriangularHeight(BelretecChannelDesignCrossSectionDataTriangular* p) => Section(p).Height;
    internal static double TriangularSideSlope(BelretecChannelDesignCrossSectionDataTriangular* p) => Section(p).SideSlope;
    internal static int TriangularSideCode(BelretecChannelDesignCrossSectionDataTriangular* p) => Section(p).SideCode;

    internal static Point3dCollection SectionPoints(BelretecChannelDesignCrossSectionDataCustomed* p) =>
        new Point3dCollection(System.Linq.Enumerable.ToArray(Section(p).Points));

    private static ChannelData Channel(BelretecDbChannel* p) => NativeHeap.Data<ChannelData>(p);

    internal static ObjectId ChannelStartConnectionId(BelretecDbChannel* p) => Channel(p).StartConnectionId;
    internal static ObjectId ChannelEndConnectionId(BelretecDbChannel* p) => Channel(p).EndConnectionId;
    internal static double ChannelEntryLoss(BelretecDbChannel* p) => Channel(p).EntryLoss;
    internal static double ChannelExitLoss(BelretecDbChannel* p) => Channel(p).ExitLoss;
    internal static double ChannelAverageLoss(BelretecDbChannel* p) => Channel(p).AverageLoss;
    internal static double ChannelStartElevation(BelretecDbChannel* p) => Channel(p).StartElevation;
    internal static double ChannelEndElevation(BelretecDbChannel* p) => Channel(p).EndElevation;
    internal static double ChannelLength2D(BelretecDbChannel* p) => Channel(p).Length2D;
    internal static double ChannelManningCoefficient(BelretecDbChannel* p) => Channel(p).ManningCoefficient;

    /// <summary>A new native copy of the channel's cross section (null when it has none); the caller owns it.</summary>
    internal static BelretecChannelDesignCrossSectionData* ChannelCrossSectionData(BelretecDbChannel* p)
    {
        var section = Channel(p).CrossSection;
        return section == null ? null : (BelretecChannelDesignCrossSectionData*)NativeHeap.Alloc(section).ToPointer();
    }
}
