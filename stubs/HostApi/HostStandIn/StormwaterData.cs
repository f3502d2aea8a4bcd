// Stand-in for the CAD host's native stormwater objects (channels, ponds, underground storages): the data their wrappers read.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;

namespace HostStandIn
{
    /// <summary>Attributes a civil object answers to by id (Entity.GetAttribute).</summary>
    internal interface IAttributeSource
    {
        bool TryGetAttribute(uint id, out object value);
    }

    public partial class EntityData
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsReferenceObject { get; set; }
    }

    /// <summary>A drainage channel: its ends, levels, losses, path and design cross section.</summary>
    public sealed partial class ChannelData : EntityData, IHasPoints
    {
        public ObjectId StartConnectionId { get; set; }
        public ObjectId EndConnectionId { get; set; }
        public double StartElevation { get; set; }
        public double EndElevation { get; set; }
        public double EntryLoss { get; set; }
        public double ExitLoss { get; set; }
        public double AverageLoss { get; set; }
        public double ManningCoefficient { get; set; }
        /// <summary>The channel's path in plan.</summary>
        public Point3dCollection Path { get; set; } = new Point3dCollection();
        public CrossSectionData CrossSection { get; set; }

        /// <summary>Plan length along the path.</summary>
        public double Length2D
        {
            get
            {
                double length = 0;
                for (int i = 1; i < Path.Count; i++)
                    length += Math.Sqrt(Math.Pow(Path[i].X - Path[i - 1].X, 2) + Math.Pow(Path[i].Y - Path[i - 1].Y, 2));
                return length;
            }
        }

        IEnumerable<Point3d> IHasPoints.Points => Path;
    }

    /// <summary>A channel design cross section; which values count depends on its type.</summary>
    public sealed partial class CrossSectionData
    {
        private static readonly string[] s_typeNames = { "Trapezoidal", "Circular", "Triangular", "Rectangular", "Customed" };

        /// <summary>"Trapezoidal", "Circular", "Triangular", "Rectangular", "Customed"; anything else is undefined.</summary>
        public string Type { get; set; }
        public double BottomWidth { get; set; }
        public double SideSlope { get; set; }
        public double Depth { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Diameter { get; set; }
        /// <summary>"Left" or "Right": the sloped side of a triangular section.</summary>
        public string Side { get; set; } = "Left";
        /// <summary>Section points of a custom section (offset, elevation).</summary>
        public Point3dCollection Points { get; set; } = new Point3dCollection();

        /// <summary>The native type code: 0..4 in the order above, 65535 undefined.</summary>
        public int TypeCode
        {
            get
            {
                int index = Array.FindIndex(s_typeNames, n => string.Equals(n, Type, StringComparison.OrdinalIgnoreCase));
                return index < 0 ? 65535 : index;
            }
        }

        public int SideCode => string.Equals(Side, "Right", StringComparison.OrdinalIgnoreCase) ? 1 : 0;
    }

    /// <summary>A stormwater control (pond or underground storage): location, details, connected pipes, levels and storage.</summary>
    public sealed partial class StormWaterControlData : EntityData, IHasPoints, IAttributeSource
    {
        internal const uint AttrConnectedParts = 0x190A9108u;

        public Point3d Location { get; set; }
        public Point3dCollection Boundary { get; set; } = new Point3dCollection();
        public bool IsConceptual { get; set; }
        public List<InletDetail> InletDetails { get; set; } = new List<InletDetail>();
        public List<OutletDetail> OutletDetails { get; set; } = new List<OutletDetail>();
        public OutfallDetail OutfallDetail { get; set; }
        public List<ObjectId> InflowPipes { get; set; } = new List<ObjectId>();
        public List<ObjectId> OutflowPipes { get; set; } = new List<ObjectId>();
        public double ExceedanceLevel { get; set; }
        public double BaseLevel { get; set; }
        public double DepthAboveBase { get; set; }
        public double SideInfiltrationRate { get; set; }
        public double SafetyFactor { get; set; }
        public double Length { get; set; }
        public double Freeboard { get; set; }
        public double InitialDepth { get; set; }
        public double BaseInfiltrationRate { get; set; }
        public double Roughness { get; set; }
        public double Porosity { get; set; }
        public StormWaterControlVelocityType VelocityType { get; set; }
        public StormWaterControlPerimeterType PerimeterType { get; set; }
        public List<StageStorageItem> StageStorage { get; set; } = new List<StageStorageItem>();

        /// <summary>Every part connected to the control: its pipes and the objects its inlets and outlets name.</summary>
        public IEnumerable<ObjectId> ConnectedParts =>
            InflowPipes.Concat(OutflowPipes)
                .Concat(InletDetails.SelectMany(i => i.ConnectedObjectIds))
                .Concat(OutletDetails.Select(o => o.ConnectedObjectId))
                .Where(id => !id.IsNull)
                .Distinct();

        IEnumerable<Point3d> IHasPoints.Points => Boundary.Count > 0 ? Boundary : new[] { Location };

        bool IAttributeSource.TryGetAttribute(uint id, out object value)
        {
            value = null;
            if (id != AttrConnectedParts) return false;
            value = ConnectedParts.Select(part =>
            {
                var attribute = new Autodesk.Civil.Runtime.CivilAttribute(id);
                attribute.Value = part;
                return attribute;
            }).ToArray();
            return true;
        }
    }
}
