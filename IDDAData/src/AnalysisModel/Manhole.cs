using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.IDDA.Data.Utils;

// Units: Meters(m), Square meters(m2), Cubic meters(m3), Cubic meters per seconds(m3/s), Kilopascal(kPa), degrees(°)
namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    /// <summary>
    /// An inlet structure, sent with its chamber and cover and, when it has them, its HEC-22 inlet
    /// data.
    /// </summary>
    public class Manhole : BaseNode
    {
        /// <summary>"Cover", "Grate" or "Sealed".</summary>
        public string coverType { get; set; } = "Cover";
        public double chamberDepth { get; set; }
        public double coverLevel { get; set; }
        public double invertLevel { get; set; }
        public double innerDiameterLength { get; set; }
        public double? innerWidth { get; set; }
        public double sumpDepth { get; set; }
        public Hec22? hec22 { get; set; }

        public Manhole(ObjectId oidObject) : base(oidObject) { }

        public override void readFromDatabase()
        {
            Structure structure = oid.GetObject(OpenMode.ForRead) as Structure;
            if (structure == null)
            {
                throw new System.IO.InvalidDataException();
            }
            BaseStructure.ReadStructureNode(this, structure);

            coverType = structure.CoverType ?? coverType;
            coverLevel = UnitConversion.ConvertValueToMetres(structure.RimElevation);
            // The invert level is the bottom of the chamber, sump included.
            invertLevel = UnitConversion.ConvertValueToMetres(structure.SumpElevation);
            sumpDepth = UnitConversion.ConvertValueToMetres(structure.SumpDepth);
            chamberDepth = UnitConversion.ConvertValueToMetres(structure.RimToSumpHeight);
            // A box has a length and a width; a cylinder only a diameter.
            if (structure.BoundingShape == BoundingShapeType.Box)
            {
                innerDiameterLength = UnitConversion.ConvertValueToMetres(structure.InnerLength ?? structure.InnerDiameterOrWidth ?? 0.0);
                innerWidth = structure.InnerDiameterOrWidth.HasValue ? UnitConversion.ConvertValueToMetres(structure.InnerDiameterOrWidth.Value) : null;
            }
            else
            {
                innerDiameterLength = UnitConversion.ConvertValueToMetres(structure.InnerDiameterOrWidth ?? 0.0);
            }

            if (structure.Hec22Inlet != null)
            {
                hec22 = new Hec22();
                hec22.readFromDatabase(structure, coordinate);
            }
        }

        public override ObjectIdCollection GetConnectedElements()
        {
            return BaseStructure.StructureConnectedElements(oid);
        }
    }
}
