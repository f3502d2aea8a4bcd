// Stand-in for the civil host's drainage objects: pipe networks (pipes, structures), catchments, flow paths, stormwater details and their enums.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.Runtime;
using HostStandIn;
using Newtonsoft.Json;

namespace Autodesk.Civil.DatabaseServices
{
    public enum PartType { Null, Junction, InletOutlet, Inlet, Pipe }
    public enum PipeNetworkStructureType { Undefined, GratedInlet, CurbInlet, CombinationInlet, Outfall, Manhole }
    public enum FlowDirectionType { Undefined, Inbound, Outbound, InOut, Negative }
    public enum SweptShapeType { Undefined, Circular, Rectangular }
    public enum PipeSubEntityType { Straight, Curved }
    public enum BoundingShapeType { Undefined, Cylinder, Box }
    public enum InletLocationType { ON_GRADE, ON_LINK }
    public enum RunoffMethod { Scs, Toc, Sbuh, Swmm }
    public enum TimeOfConcentrationCalculationMethod { UserDefined, TR55 }
    public enum TR55FlowSegmentType { Sheet, ShallowConcentrated, Channel }
    public enum ShallowFlowSurfaceType { Unpaved, Paved, ShortGrass, CultivatedStraight, Woodland, NearlyBare, GrassedWaterway, ForestWithHeavyLitter }
    public enum InletDetailCapacityType { NoRestriction }
    public enum InletDetailDestinationType { Subsurface, PondingArea }
    public enum OutletDetailFlowControlType { FreeDischarge, Weir, Orifice }
    public enum OutfallDetailOutfallType { BaseOutfall, FixedLevel }
    public enum StormWaterControlVelocityType { ColebrookWhite, Manning }
    public enum StormWaterControlPerimeterType { Circular, Rectangular, Square }

    /// <summary>Base of the civil objects. Name and description live with the host-side object.</summary>
    public abstract partial class Entity : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        private string _name;
        private string _description;
        private bool _isReferenceObject;

        protected Entity() { }
        protected Entity(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }

        private EntityData Data => Record?.Data as EntityData;

        public string Name
        {
            get => Data != null ? Data.Name : _name;
            set { if (Data != null) Data.Name = value; else _name = value; }
        }

        public string Description
        {
            get => Data != null ? Data.Description : _description;
            set { if (Data != null) Data.Description = value; else _description = value; }
        }

        /// <summary>The name the object is shown under: its kind and name.</summary>
        public string DisplayName => RXClassName + " - (" + Name + ")";

        public bool IsReferenceObject
        {
            get => Data != null ? Data.IsReferenceObject : _isReferenceObject;
            set { if (Data != null) Data.IsReferenceObject = value; else _isReferenceObject = value; }
        }

        private string RXClassName => GetType().Name;

        /// <summary>Fills the attribute's value; false when the object has no such attribute.</summary>
        public bool GetAttribute(CivilAttribute attribute)
        {
            object value = null;
            var source = this as IAttributeSource ?? Record?.Data as IAttributeSource;
            if (source == null || !source.TryGetAttribute(attribute.Id, out value)) return false;
            attribute.Value = value;
            return true;
        }
    }

    public abstract partial class GeoEntity : Entity
    {
        protected GeoEntity() { }
        protected GeoEntity(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    }

    public abstract partial class Part : Entity
    {
        protected Part() { }
        protected Part(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }

        public PartType PartType { get; set; }
    }

    public sealed partial class Pipe : Part, IAttributeSource, IHasPoints
    {
        internal const uint AttrStartInvertElevation = 33923394u;
        internal const uint AttrEndInvertElevation = 33923396u;

        internal Pipe(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }

        public FlowDirectionType FlowDirection { get; set; } = FlowDirectionType.Outbound;
        public SweptShapeType CrossSectionalShape { get; set; } = SweptShapeType.Circular;
        public PipeSubEntityType SubEntityType { get; set; }
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        /// <summary>For a curved pipe: the point at the middle of the arc.</summary>
        public Point3d? MidPoint { get; set; }
        public ObjectId StartStructureId { get; set; }
        public ObjectId EndStructureId { get; set; }
        public double StartInvertElevation { get; set; }
        public double EndInvertElevation { get; set; }
        public double InnerDiameterOrWidth { get; set; }
        public double InnerHeight { get; set; }
        public double EntryLoss { get; set; }
        public double ExitLoss { get; set; }
        public double AverageLoss { get; set; }
        public bool HasManningCoefficient => ManningCoefficient.HasValue;
        public double? ManningCoefficient { get; set; }
        public double Length2D => Math.Sqrt(Math.Pow(EndPoint.X - StartPoint.X, 2) + Math.Pow(EndPoint.Y - StartPoint.Y, 2));
        public double HydraulicGradeLineUp { get; set; }
        public double HydraulicGradeLineDown { get; set; }
        public double EnergyGradeLineUp { get; set; }
        public double EnergyGradeLineDown { get; set; }

        /// <summary>Parameter 0 is the start, 1 the end; a curved pipe passes through its mid point at 0.5.</summary>
        public Point3d GetPointAtParam(double param)
        {
            if (SubEntityType == PipeSubEntityType.Curved && MidPoint is Point3d mid)
            {
                return param <= 0.5 ? Lerp(StartPoint, mid, param * 2) : Lerp(mid, EndPoint, (param - 0.5) * 2);
            }
            return Lerp(StartPoint, EndPoint, param);
        }

        private static Point3d Lerp(Point3d a, Point3d b, double t) =>
            new Point3d(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t, a.Z + (b.Z - a.Z) * t);

        IEnumerable<Point3d> IHasPoints.Points => new[] { StartPoint, EndPoint };

        bool IAttributeSource.TryGetAttribute(uint id, out object value)
        {
            value = id == AttrStartInvertElevation ? StartInvertElevation : id == AttrEndInvertElevation ? EndInvertElevation : (object)null;
            return value != null;
        }
    }

    public sealed partial class Structure : Part, IHasPoints
    {
        internal Structure(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }

        public PipeNetworkStructureType StructureType { get; set; }
        public Point3d Location { get; set; }
        public Point3d Position => Location;
        public BoundingShapeType BoundingShape { get; set; } = BoundingShapeType.Cylinder;
        public InletLocationType InletLocation { get; set; }
        public ObjectId BypassTarget { get; set; }
        public double RimElevation { get; set; }
        public double SumpElevation { get; set; }
        public double SumpDepth { get; set; }
        public double RimToSumpHeight => RimElevation - SumpElevation;
        public double? InnerDiameterOrWidth { get; set; }
        public double? InnerLength { get; set; }
        /// <summary>"Cover", "Grate" or "Sealed".</summary>
        public string CoverType { get; set; }
        /// <summary>HEC-22 inlet data; null for a structure that is not such an inlet.</summary>
        public Hec22InletData Hec22Inlet { get; set; }
        public double HydraulicGradeLine { get; set; }
        public double EnergyGradeLine { get; set; }

        /// <summary>Pipes whose start or end is this structure, in drawing order.</summary>
        private List<Pipe> ConnectedPipes =>
            Database == null ? new List<Pipe>() : Database.Records
                .Where(r => !r.IsErased && r.Resident is Pipe)
                .Select(r => (Pipe)r.Resident)
                .Where(p => p.StartStructureId == ObjectId || p.EndStructureId == ObjectId)
                .ToList();

        public int ConnectedPipesCount => ConnectedPipes.Count;

        public ObjectId get_ConnectedPipe(int index) => ConnectedPipes[index].ObjectId;

        /// <summary>True when water leaves this structure through the pipe: it starts here (or ends here and flows backwards).</summary>
        public bool IsConnectedPipeFlowingOut(int index)
        {
            var pipe = ConnectedPipes[index];
            bool startsHere = pipe.StartStructureId == ObjectId;
            return pipe.FlowDirection == FlowDirectionType.Negative ? !startsHere : startsHere;
        }

        IEnumerable<Point3d> IHasPoints.Points
        {
            get
            {
                double r = (InnerDiameterOrWidth ?? 1.0) / 2;
                double l = (InnerLength ?? InnerDiameterOrWidth ?? 1.0) / 2;
                yield return new Point3d(Location.X - r, Location.Y - l, SumpElevation);
                yield return new Point3d(Location.X + r, Location.Y + l, RimElevation);
            }
        }
    }

    /// <summary>HEC-22 inlet data of a structure.</summary>
    public partial class Hec22InletData
    {
        /// <summary>"Combination", "Curb", "Grate" or "Slotted".</summary>
        public string InletType { get; set; }
        /// <summary>"OnGrade" or "InSag".</summary>
        public string Location { get; set; }
        public double? CurbLength { get; set; }
        public double? CurbHeight { get; set; }
        /// <summary>"Horizontal", "Inclined" or "Vertical".</summary>
        public string ThroatAngle { get; set; }
        public double? GrateLength { get; set; }
        public double? GrateWidth { get; set; }
        /// <summary>"P30", "P50", "P50x100", "CurvedVane", "TiltBar4560", "TiltBar3085" or "Reticuline".</summary>
        public string GrateType { get; set; }
        public double Clogging { get; set; }
        public double ManningsN { get; set; }
        public double GutterCrossSlope { get; set; }
        public double GutterWidth { get; set; }
        public double LongitudinalSlope { get; set; }
        public double RoadCrossSlope { get; set; }
        public double LocalDepression { get; set; }
        public InletDetailDestinationType InletDestination { get; set; }
        public ObjectId[] ConnectedObjectIds { get; set; } = Array.Empty<ObjectId>();
        public ObjectId BypassTarget { get; set; }
    }

    public sealed partial class Catchment : Entity, IHasPoints
    {
        internal Catchment(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }

        public Point3dCollection BoundaryPolyline3d { get; set; } = new Point3dCollection();
        public ObjectId ReferencePipeNetworkStructureId { get; set; }
        public RunoffMethod RunoffMethod { get; set; }
        public TimeOfConcentrationCalculationMethod TimeOfConcentrationCalculationMethod { get; set; }
        public FlowPath FlowPath { get; set; } = new FlowPath();
        /// <summary>Area in drawing units squared.</summary>
        public double Area { get; set; }
        public double RunoffCoefficient { get; set; }
        /// <summary>Hours.</summary>
        public double TimeOfConcentration { get; set; }
        public double ImperviousPercentage { get; set; }
        public double UrbanCreep { get; set; }
        public double CurveNumber { get; set; }
        // SCS unit hydrograph
        public double ShapeFactor { get; set; }
        /// <summary>"Curvilinear" or "Triangular".</summary>
        public string HydrographShape { get; set; }
        /// <summary>"Depth" or "Fraction".</summary>
        public string InitialAbstractionType { get; set; }
        public double InitialAbstractionDepth { get; set; }
        public double InitialAbstractionFraction { get; set; }
        // SWMM
        public double AverageSlope { get; set; }
        public double EquivalentWidth { get; set; }
        /// <summary>"Direct", "ToPervious" or "ToImpervious".</summary>
        public string InternalRouting { get; set; }
        public double RoutingPercentage { get; set; }
        public double ImperviousManningsRoughness { get; set; }
        public double ImperviousDepressionDepth { get; set; }
        public double ImperviousNoDepression { get; set; }
        public double PerviousManningsRoughness { get; set; }
        public double PerviousDepressionDepth { get; set; }
        /// <summary>"Horton", "ModifiedHorton", "GreenAmpt", "ModifiedGreenAmpt" or "SCSCurveNumber".</summary>
        public string InfiltrationMethod { get; set; }
        public double MaxInfiltrationRate { get; set; }
        public double MinInfiltrationRate { get; set; }
        public double MaxInfiltrationVolume { get; set; }
        public double HortonDryingTime { get; set; }
        public double DecayConstant { get; set; }
        public double Conductivity { get; set; }
        public double InitialDeficit { get; set; }
        public double SuctionHead { get; set; }
        public double ScsDryingTime { get; set; }

        IEnumerable<Point3d> IHasPoints.Points => BoundaryPolyline3d;
    }

    public partial class FlowPath
    {
        [JsonProperty("Segments")]
        private List<FlowSegment> _segments = new List<FlowSegment>();

        public int FlowSegmentCount => _segments.Count;

        public FlowSegment GetFlowSegmentAt(int index)
        {
            var segment = _segments[index];
            segment.Index = index;
            return segment;
        }
    }

    public partial class FlowSegment
    {
        public int Index { get; internal set; }
        public TR55FlowSegmentType FlowType { get; set; }
        public double Length { get; set; }
        public double Slope { get; set; }
        public double Rainfall2yr24hr { get; set; }
        public ShallowFlowSurfaceType SurfaceType { get; set; }
        public double ManningRoughness { get; set; }
        public double CrossSectionArea { get; set; }
        public double WettedPerimeter { get; set; }
        public double Velocity { get; set; }
        public bool IsTravelTimeCalculated { get; set; }
        /// <summary>Hours.</summary>
        public double TravelTime { get; set; }
    }

    public partial class StageStorageItem
    {
        public double Depth { get; set; }
        public double Area { get; set; }
        public double Volume { get; set; }
    }

    public partial class InletDetail
    {
        public string Name { get; set; }
        public InletDetailCapacityType InletCapacityType { get; set; }
        public Point3d AttachmentPoint { get; set; }
        public InletDetailDestinationType InletDestination { get; set; }
        public ObjectId[] ConnectedObjectIds { get; set; } = Array.Empty<ObjectId>();
    }

    public partial class OutletDetail
    {
        public string Name { get; set; }
        public Point3d AttachmentPoint { get; set; }
        public ObjectId ConnectedObjectId { get; set; }
        public OutletDetailFlowControl FlowControl { get; set; }

        public OutletDetailFlowControlType FlowControlType =>
            FlowControl is OutletDetailFlowControlWeir ? OutletDetailFlowControlType.Weir
            : FlowControl is OutletDetailFlowControlOrifice ? OutletDetailFlowControlType.Orifice
            : OutletDetailFlowControlType.FreeDischarge;
    }

    [JsonConverter(typeof(FlowControlConverter))]
    public abstract partial class OutletDetailFlowControl
    {
        public double InvertElevation { get; set; }
        public double DischargeCoefficient { get; set; }
    }

    public partial class OutletDetailFlowControlWeir : OutletDetailFlowControl
    {
        public double Width { get; set; }
    }

    public partial class OutletDetailFlowControlOrifice : OutletDetailFlowControl
    {
        public double Diameter { get; set; }
    }

    public partial class OutfallDetail
    {
        public OutfallDetailOutfallType OutfallType { get; set; }
    }

    public static partial class CivilDocumentDrainageChannelExtension
    {
        /// <summary>The channels of the document's drawing.</summary>
        public static ObjectIdCollection GetChannelIds(this Autodesk.Civil.ApplicationServices.CivilDocument document) =>
            document.IdsOf("BelretecDbChannel");
    }

    public static partial class CivilDocumentStormWaterControlExtension
    {
        /// <summary>The stormwater controls (ponds, underground storages) of the document's drawing.</summary>
        public static ObjectIdCollection GetStormWaterControlIds(this Autodesk.Civil.ApplicationServices.CivilDocument document) =>
            document.IdsOf("BelretecDbStormWaterControl");
    }
}
