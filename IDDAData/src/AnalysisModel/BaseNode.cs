using Autodesk.AutoCAD.DatabaseServices;

// Units: Meters(m), Square meters(m2), Cubic meters(m3), Cubic meters per seconds(m3/s), Kilopascal(kPa), degrees(°)
namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    /// <summary>
    /// A node of the network: structures and storm water controls. Inlets and outlets stay null
    /// until the node is read.
    /// </summary>
    public abstract class BaseNode : BaseModel
    {
        public Point3D coordinate { get; set; } = new Point3D();
        public List<InletDetail>? inletDetails { get; set; }
        public List<OutletDetail>? outletDetails { get; set; }
        public OutfallDetail? outfallDetail { get; set; }

        protected BaseNode(ObjectId oidObject) : base(oidObject) { }
    }
}
