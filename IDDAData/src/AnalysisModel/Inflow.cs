/*
 * Turns a Civil 3D catchment into an inflow record with name, area, first boundary vertex in
 * metres, destination GUID and a runoff-method detail object. readFromDatabase fills these from
 * the catchment behind the base oid. GetConnectedElements reports the catchment's reference pipe
 * network structure. Values are copied through the PropertyNames maps, which pair each model
 * property with a Civil 3D property name, and through UnitConversion; GUIDs come from
 * DrainageSystemReader.getGuidFromObject.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.IDDA.Data.Utils;

// Units: Meters(m), Square meters(m2), Cubic meters(m3), Cubic meters per seconds(m3/s), Kilopascal(kPa), degrees(°)
namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    public class Inflow : BaseModel
    {
        public Point3D coordinate { get; set; } = new Point3D();
        public string destinationGUID { get; set; } = string.Empty;
        public RunoffDetails runOffDetails { get; set; } = new RunoffDetails();

        public Inflow(ObjectId oidObject) : base(oidObject) { }
        public double area { get; set; }
        /// <summary>
        /// Throws InvalidDataException when the object is not a Catchment. For a runoff method
        /// other than SCS, TOC, SBUH or SWMM, runOffDetails is left as it was, which on a fresh
        /// instance is the initializer's plain RunoffDetails.
        /// </summary>
        public override void readFromDatabase()
        {
            Catchment catchmentItem = oid.GetObject(OpenMode.ForRead) as Catchment;
            if (catchmentItem == null)
            {
                throw new System.IO.InvalidDataException();
            }

            PropertyNames.SetPropertyFromProperty(this, PropertyNames.inflowPropertyNames["name"], catchmentItem);
            // The raw catchment area is read by its mapped Civil property name, cast to double and
            // passed through ConvertValueToKm2 before it is stored.
            PropertyNames.SetPropertyFromValue(this, PropertyNames.inflowPropertyNames["area"],
                UnitConversion.ConvertValueToKm2(
                    (double)PropertyNames.GetPropValue(catchmentItem, PropertyNames.inflowPropertyNames["area"].c3dPropertyName)));

            // Only vertex 0 of the 3D boundary polyline is used as the inflow position, with each
            // axis converted to metres on its own.
            coordinate = new Point3D
            {
                x = UnitConversion.ConvertValueToMetres(catchmentItem.BoundaryPolyline3d[0].X),
                y = UnitConversion.ConvertValueToMetres(catchmentItem.BoundaryPolyline3d[0].Y),
                z = UnitConversion.ConvertValueToMetres(catchmentItem.BoundaryPolyline3d[0].Z)
            };

            // The mapped catchment property holds an ObjectId; it is cast and turned into a GUID
            // string through DrainageSystemReader.
            PropertyNames.SetPropertyFromValue(this, PropertyNames.inflowPropertyNames["destinationGUID"],
                DrainageSystemReader.getGuidFromObject((ObjectId)PropertyNames.GetPropValue(catchmentItem, PropertyNames.inflowPropertyNames["destinationGUID"].c3dPropertyName)));

            // add subtype of runoff method
            if (catchmentItem.RunoffMethod == Autodesk.Civil.DatabaseServices.RunoffMethod.Scs)
            {
                SCSRunoffDetails scsRunoffDetails = new SCSRunoffDetails();
                scsRunoffDetails.readFromDatabase(catchmentItem);
                runOffDetails = scsRunoffDetails;
            }
            else if (catchmentItem.RunoffMethod == Autodesk.Civil.DatabaseServices.RunoffMethod.Toc)
            {
                // TOC is the only branch built inline here, while SCS, SBUH and SWMM each read
                // themselves from the catchment through their own readFromDatabase.
                TOCRunoffDetails tocRunoffDetails = new TOCRunoffDetails();
                PropertyNames.SetPropertyFromProperty(tocRunoffDetails, PropertyNames.inflowPropertyNames["cv"], catchmentItem);
                // The stored time of concentration is multiplied by 3600 before it is written, so
                // a catchment value of 0.25 becomes 900.
                PropertyNames.SetPropertyFromValue(tocRunoffDetails, PropertyNames.inflowPropertyNames["timeOfConcentration"],
                    (double)PropertyNames.GetPropValue(catchmentItem, PropertyNames.inflowPropertyNames["timeOfConcentration"].c3dPropertyName) * 3600);
                runOffDetails = tocRunoffDetails;
            }
            else if (catchmentItem.RunoffMethod == Autodesk.Civil.DatabaseServices.RunoffMethod.Sbuh)
            {
                SBUHRunoffDetails sbuhRunoffDetails = new SBUHRunoffDetails();
                sbuhRunoffDetails.readFromDatabase(catchmentItem);
                runOffDetails = sbuhRunoffDetails;
            }
            else if (catchmentItem.RunoffMethod == Autodesk.Civil.DatabaseServices.RunoffMethod.Swmm)
            {
                SWMMRunoffDetails swmmRunoffDetails = new SWMMRunoffDetails();
                swmmRunoffDetails.readFromDatabase(catchmentItem);
                runOffDetails = swmmRunoffDetails;
            }
        }
        /// <summary>
        /// Returns an empty collection when the object is not a Catchment or its reference
        /// structure id is invalid; otherwise it holds exactly that one structure id.
        /// </summary>
        public override ObjectIdCollection GetConnectedElements()
        {
            ObjectIdCollection connectedItemsId = new ObjectIdCollection();
            Catchment catchmentItem = oid.GetObject(OpenMode.ForRead) as Catchment;

            if (catchmentItem != null)
            {
                if (catchmentItem.ReferencePipeNetworkStructureId.IsValid)
                {
                    connectedItemsId.Add(catchmentItem.ReferencePipeNetworkStructureId);
                }
            }
            return connectedItemsId;
        }
    }
}
