/*
 * Outlet record for a storm water control, holding attachment point, connected item GUID and flow
 * control, FreeDischarge by default. With ObjectId.Null, as StormWaterControl builds it,
 * readFromDatabase does nothing; with a Pipe id it copies the pipe's name and uses the pipe's own
 * GUID as connectedItemGUID.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.IDDA.Data.Utils;

// Units: Meters(m), Square meters(m2), Cubic meters(m3), Cubic meters per seconds(m3/s), Kilopascal(kPa), degrees(°)
namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    public class OutletDetail : BaseModel
    {
        public Point3D attachmentPoint { get; set; } = new Point3D();
        public string connectedItemGUID { get; set; } = string.Empty;
        public IFlowControl flowControl { get; set; } = new FreeDischarge();

        public OutletDetail(ObjectId oidObject) : base(oidObject) { }

        public override void readFromDatabase()
        {
            if (oid == ObjectId.Null)
            {
                return;
            }

            // Objects that are not pipes leave every field untouched.
            Pipe pipeItem = oid.GetObject(OpenMode.ForRead) as Pipe;
            if (pipeItem == null)
            {
                return;
            }

            PropertyNames.SetPropertyFromProperty(this, PropertyNames.outletPropertyNames["name"], pipeItem);
            connectedItemGUID = DrainageSystemReader.getGuidFromObject(oid);
        }
    }
}
