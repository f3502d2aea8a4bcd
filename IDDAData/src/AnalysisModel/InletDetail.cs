/*
 * Inlet record for a storm water control, holding destination, attachment point, connected GUIDs
 * and capacity details. When built with ObjectId.Null, as StormWaterControl does, its fields are
 * set directly and readFromDatabase only makes sure capacityDetails exists. With a real id it
 * takes the entity's name and adds that entity's own GUID if it is a Catchment or Pipe.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.IDDA.Data.Utils;

// Units: Meters(m), Square meters(m2), Cubic meters(m3), Cubic meters per seconds(m3/s), Kilopascal(kPa), degrees(°)
namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    public class InletDetail : BaseModel
    {
        public string inletDestination { get; set; } = "PondingArea";
        public Point3D attachmentPoint { get; set; } = new Point3D();
        public List<string> connectedItemsGUID { get; set; } = new List<string>();
        public InletDetail(ObjectId oidObject) : base(oidObject) { }
        public NoRestriction capacityDetails { get; set; }
        public override void readFromDatabase()
        {
            // Runs before the early returns, so capacityDetails is never null after a call, even
            // for a null id or an entity of another type.
            if (capacityDetails == null)
            {
                capacityDetails = new NoRestriction();
            }
            if (oid == ObjectId.Null)
            {
                return;
            }

            Autodesk.Civil.DatabaseServices.Entity entityObject = oid.GetObject(OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Entity;
            if (entityObject == null)
            {
                return;
            }

            PropertyNames.SetPropertyFromProperty(this, PropertyNames.inletPropertyNames["name"], entityObject);

            Catchment catchmentItem = entityObject as Catchment;
            Pipe pipeItem = entityObject as Pipe;
            if (catchmentItem == null && pipeItem == null)
            {
                return;
            }

            // Each call appends, so calling readFromDatabase twice on the same instance adds the
            // same GUID twice.
            connectedItemsGUID.Add(DrainageSystemReader.getGuidFromObject(oid));

        }
    }
}
