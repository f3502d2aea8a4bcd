/*
 * Reads a Civil 3D underground storage object into the analysis model after the shared storm water
 * control reading of the base. Each stage-storage row becomes a DepthAreaVolumeRecord whose depth,
 * area and volume are fetched by reflection through the same pondPropertyNames table that ponds
 * use, then converted to m, m² and m³. Length, freeboard and initial depth are converted to metres
 * the same way, while base infiltration rate, roughness and porosity are copied with
 * SetPropertyFromProperty and no UnitConversion call.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.IDDA.Data.Utils;

// Units: Meters(m), Square meters(m2), Cubic meters(m3), Cubic meters per seconds(m3/s), Kilopascal(kPa), degrees(°)
namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    /// <summary>
    /// An underground storage tank, read as a pond is.
    /// </summary>
    public class UndergroundStorage : StormWaterControl
    {
        public override string type { get; set; } = "UndergroundStorage";
        public VelocityCalculation velocityCalculation { get; set; } = new VelocityCalculation();
        public string perimeterType { get; set; } = "Circular";
        public List<DepthAreaVolumeRecord> depthAreaVolumes { get; set; } = new List<DepthAreaVolumeRecord>();
        public UndergroundStorage(ObjectId oidObject) : base(oidObject) { }
        public double length { get; set; }
        public double freeboard { get; set; }
        public double baseInfiltrationRate { get; set; }
        public double porosity { get; set; }
        public double initialDepth { get; set; }
        public override void readFromDatabase()
        {
            // The base read runs before the type check, so an object that is not an underground
            // storage fails only after the base has already filled its fields.
            base.readFromDatabase();
            Autodesk.Civil.DatabaseServices.UndergroundStorage storageItem = oid.GetObject(OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.UndergroundStorage;
            if (storageItem == null)
            {
                throw new System.IO.InvalidDataException();
            }

            // Rows are appended in the order GetStageStorage returns them, and depthAreaVolumes is
            // not cleared first, so each call adds its rows to any already there.
            foreach (StageStorageItem stageStorageItem in storageItem.GetStageStorage())
            {
                DepthAreaVolumeRecord depthAreaVolume = new DepthAreaVolumeRecord();
                // The (double) cast unboxes what GetPropValue returns and throws
                // InvalidCastException unless that object is a boxed double; depth, area and
                // volume each use the converter for their own dimension.
                PropertyNames.SetPropertyFromValue(depthAreaVolume, PropertyNames.pondPropertyNames["depth"],
                    UnitConversion.ConvertValueToMetres(
                    (double)PropertyNames.GetPropValue(stageStorageItem, PropertyNames.pondPropertyNames["depth"].c3dPropertyName)));

                PropertyNames.SetPropertyFromValue(depthAreaVolume, PropertyNames.pondPropertyNames["area"],
                    UnitConversion.ConvertValueToSqm(
                    (double)PropertyNames.GetPropValue(stageStorageItem, PropertyNames.pondPropertyNames["area"].c3dPropertyName)));

                PropertyNames.SetPropertyFromValue(depthAreaVolume, PropertyNames.pondPropertyNames["volume"],
                    UnitConversion.ConvertValueToM3(
                    (double)PropertyNames.GetPropValue(stageStorageItem, PropertyNames.pondPropertyNames["volume"].c3dPropertyName)));

                depthAreaVolumes.Add(depthAreaVolume);
            }
            PropertyNames.SetPropertyFromValue(this, PropertyNames.pondPropertyNames["length"],
                UnitConversion.ConvertValueToMetres((double)PropertyNames.GetPropValue(storageItem, PropertyNames.pondPropertyNames["length"].c3dPropertyName)));
            PropertyNames.SetPropertyFromValue(this, PropertyNames.pondPropertyNames["freeboard"],
                UnitConversion.ConvertValueToMetres((double)PropertyNames.GetPropValue(storageItem, PropertyNames.pondPropertyNames["freeboard"].c3dPropertyName)));
            PropertyNames.SetPropertyFromProperty(this, PropertyNames.pondPropertyNames["baseInfiltrationRate"], storageItem);

            // A fresh instance replaces the one from the initializer, so roughness and velocity
            // type come only from this storage item.
            velocityCalculation = new VelocityCalculation();
            PropertyNames.SetPropertyFromProperty(velocityCalculation, PropertyNames.pondPropertyNames["roughness"], storageItem);
            velocityCalculation.type = storageItem.VelocityType.ToString();

            PropertyNames.SetPropertyFromProperty(this, PropertyNames.pondPropertyNames["porosity"], storageItem);
            PropertyNames.SetPropertyFromValue(this, PropertyNames.pondPropertyNames["initialDepth"],
                UnitConversion.ConvertValueToMetres((double)PropertyNames.GetPropValue(storageItem, PropertyNames.pondPropertyNames["initialDepth"].c3dPropertyName)));
            // ToString yields the enum member's name, replacing the "Circular" default.
            perimeterType = storageItem.PerimeterType.ToString();
        }
    }
}
