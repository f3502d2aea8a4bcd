/*
 * Reads a Civil 3D storm water control into an analysis node: name, location, inlet and outlet
 * lists, optional base outfall and levels, all in metres where converted. Inlets come from the
 * control's own inlet details plus every drainage channel in
 * DrainageSystemReader.ChannelConnections whose end is this control. Outlets come likewise from
 * outlet details plus channels that start here, so that map must be filled before readFromDatabase
 * runs. Unsupported inlet capacities, outfall types or mismatched flow control objects raise
 * InvalidDataException. VelocityCalculation and DepthAreaVolumeRecord are plain records used by
 * Pond.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.IDDA.Data.Utils;
using Autodesk.Civil.Runtime;

// Units: Meters(m), Square meters(m2), Cubic meters(m3), Cubic meters per seconds(m3/s), Kilopascal(kPa), degrees(°)
namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    /// <summary>
    /// Velocity method name and roughness. Pond overwrites the type from the Civil enum name.
    /// </summary>
    public class VelocityCalculation
    {
        public string type { get; set; } = "ColebrookWhite";
        public double roughness { get; set; }
    }

    /// <summary>
    /// One row of a stage-storage table, with depth in metres, area in square metres and volume in
    /// cubic metres once Pond converts them.
    /// </summary>
    public class DepthAreaVolumeRecord
    {
        public double depth { get; set; }
        public double area { get; set; }
        public double volume { get; set; }
    }

    public abstract class StormWaterControl : BaseNode
    {
        /// <summary>
        /// Attribute id handed to DatabaseUtils.GetAttribute in GetConnectedElements, whose result
        /// is read as a CivilAttribute array of connected part ids.
        /// </summary>
        private const uint kAttrIdSWCConnectedParts = 0x190A9108;
        public StormWaterControl(ObjectId oidObject) : base(oidObject) { }

        public double exceedanceLevel { get; set; }
        public double depthAboveBase { get; set; }
        public double baseLevel { get; set; }
        public double sideInfiltrationRate { get; set; }
        public double safetyFactorInfil { get; set; }
        /// <summary>
        /// Subclasses such as Pond call this first and then add their own fields. Each call appends
        /// to inletDetails and outletDetails instead of clearing them.
        /// </summary>
        public override void readFromDatabase()
        {
            Autodesk.Civil.DatabaseServices.StormWaterControl swcItem = oid.GetObject(OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.StormWaterControl;
            if (swcItem == null)
            {
                throw new System.IO.InvalidDataException();
            }
            PropertyNames.SetPropertyFromProperty(this, PropertyNames.swcPropertyNames["name"], swcItem);

            // The control's Location becomes the node coordinate, and it also serves as the
            // attachment point of every channel inlet and outlet built below.
            var coord = swcItem.Location;
            coordinate = new Point3D
            {
                x = UnitConversion.ConvertValueToMetres(coord.X),
                y = UnitConversion.ConvertValueToMetres(coord.Y),
                z = UnitConversion.ConvertValueToMetres(coord.Z)
            };

            // The lists are created only when null, so items already present are kept and new ones
            // are added after them.
            if (inletDetails == null)
            {
                inletDetails = new List<Data.AnalysisModel.InletDetail>();
            }
            if (outletDetails == null)
            {
                outletDetails = new List<Data.AnalysisModel.OutletDetail>();
            }

            foreach (Autodesk.Civil.DatabaseServices.InletDetail inletDetail in swcItem.GetInletDetails())
            {
                // Only NoRestriction inlet capacity is accepted; any other capacity type aborts
                // the whole read with InvalidDataException.
                if (inletDetail.InletCapacityType != InletDetailCapacityType.NoRestriction)
                {
                    throw new System.IO.InvalidDataException();
                }

                // Built with ObjectId.Null so the item's own readFromDatabase would not reread
                // anything; its attachment point is converted to metres and its destination is the
                // Civil enum name.
                Data.AnalysisModel.InletDetail item = new Data.AnalysisModel.InletDetail(ObjectId.Null)
                {
                    attachmentPoint = new Point3D()
                    {
                        x = UnitConversion.ConvertValueToMetres(inletDetail.AttachmentPoint.X),
                        y = UnitConversion.ConvertValueToMetres(inletDetail.AttachmentPoint.Y),
                        z = UnitConversion.ConvertValueToMetres(inletDetail.AttachmentPoint.Z),
                    },
                    inletDestination = inletDetail.InletDestination.ToString(),
                    capacityDetails = new NoRestriction()
                };
                PropertyNames.SetPropertyFromProperty(item, PropertyNames.inletPropertyNames["name"], inletDetail);

                // An inlet may feed from several objects, and each connected id is stored as a
                // GUID string.
                foreach (var objId in inletDetail.ConnectedObjectIds)
                {
                    item.connectedItemsGUID.Add(DrainageSystemReader.getGuidFromObject(objId));
                }
                inletDetails.Add(item);
            }

            // Every channel whose end connection is this control adds one extra inlet named after
            // the channel and linked to the channel's GUID.
            foreach (KeyValuePair<ObjectId, ChannelConnection> keyValue in DrainageSystemReader.ChannelConnections)
            {
                if (oid == keyValue.Value.endConnectionId)
                {
                    // attachmentPoint is assigned the same Point3D instance as coordinate, not a
                    // copy, so changing one changes the other.
                    Data.AnalysisModel.InletDetail item = new Data.AnalysisModel.InletDetail(ObjectId.Null)
                    {
                        attachmentPoint = coordinate,
                        capacityDetails = new NoRestriction()
                    };
                    PropertyNames.SetPropertyFromValue(item, PropertyNames.inletPropertyNames["name"], keyValue.Value.channelName);
                    item.connectedItemsGUID.Add(DrainageSystemReader.getGuidFromObject(keyValue.Value.channelId));
                    inletDetails.Add(item);
                }
            }

            // One model outlet is built for each Civil outlet detail, with its attachment point
            // converted to metres.
            foreach (Autodesk.Civil.DatabaseServices.OutletDetail outletDetail in swcItem.GetOutletDetails())
            {
                Data.AnalysisModel.OutletDetail item = new Data.AnalysisModel.OutletDetail(ObjectId.Null)
                {
                    attachmentPoint = new Point3D()
                    {
                        x = UnitConversion.ConvertValueToMetres(outletDetail.AttachmentPoint.X),
                        y = UnitConversion.ConvertValueToMetres(outletDetail.AttachmentPoint.Y),
                        z = UnitConversion.ConvertValueToMetres(outletDetail.AttachmentPoint.Z),
                    }
                };

                PropertyNames.SetPropertyFromProperty(item, PropertyNames.outletPropertyNames["name"], outletDetail);
                // The mapped outlet property holds the ObjectId of the connected item, which is
                // cast and turned into a GUID string.
                PropertyNames.SetPropertyFromValue(item, PropertyNames.outletPropertyNames["connectedItemGUID"],
                    DrainageSystemReader.getGuidFromObject(
                        (ObjectId)(PropertyNames.GetPropValue(outletDetail, PropertyNames.outletPropertyNames["connectedItemGUID"].c3dPropertyName))));
                // The declared flow control type picks the model variant; a weir or orifice whose
                // FlowControl object is not the matching Civil class throws InvalidDataException.
                if (outletDetail.FlowControlType == OutletDetailFlowControlType.Weir)
                {
                    OutletDetailFlowControlWeir weirOutletDetail = outletDetail.FlowControl as OutletDetailFlowControlWeir;
                    if (weirOutletDetail == null)
                    {
                        throw new System.IO.InvalidDataException();
                    }
                    Data.AnalysisModel.Weir weirOutlet = new Data.AnalysisModel.Weir();

                    PropertyNames.SetPropertyFromValue(weirOutlet, PropertyNames.outletPropertyNames["width"],
                        UnitConversion.ConvertValueToMetres((double)PropertyNames.GetPropValue(weirOutletDetail, PropertyNames.outletPropertyNames["width"].c3dPropertyName)));

                    PropertyNames.SetPropertyFromProperty(weirOutlet, PropertyNames.outletPropertyNames["coefficientOfDischarge"], weirOutletDetail);

                    // The invert level is looked up through weirPropertyNames, unlike width and
                    // coefficient, which use outletPropertyNames.
                    PropertyNames.SetPropertyFromValue(weirOutlet, PropertyNames.weirPropertyNames["invertLevel"],
                        UnitConversion.ConvertValueToMetres(
                        (double)PropertyNames.GetPropValue(weirOutletDetail, PropertyNames.weirPropertyNames["invertLevel"].c3dPropertyName)));

                    item.flowControl = weirOutlet;
                }
                else if (outletDetail.FlowControlType == OutletDetailFlowControlType.Orifice)
                {
                    OutletDetailFlowControlOrifice orificeOutletDetail = outletDetail.FlowControl as OutletDetailFlowControlOrifice;
                    if (orificeOutletDetail == null)
                    {
                        throw new System.IO.InvalidDataException();
                    }
                    Data.AnalysisModel.Orifice orificeOutlet = new Data.AnalysisModel.Orifice();

                    PropertyNames.SetPropertyFromValue(orificeOutlet, PropertyNames.outletPropertyNames["diameter"],
                        UnitConversion.ConvertValueToMetres((double)PropertyNames.GetPropValue(orificeOutletDetail, PropertyNames.outletPropertyNames["diameter"].c3dPropertyName)));

                    PropertyNames.SetPropertyFromProperty(orificeOutlet, PropertyNames.outletPropertyNames["coefficientOfDischarge"], orificeOutletDetail);

                    PropertyNames.SetPropertyFromValue(orificeOutlet, PropertyNames.orificePropertyNames["invertLevel"],
                        UnitConversion.ConvertValueToMetres(
                        (double)PropertyNames.GetPropValue(orificeOutletDetail, PropertyNames.orificePropertyNames["invertLevel"].c3dPropertyName)));

                    item.flowControl = orificeOutlet;
                }
                else
                {
                    // Any other flow control type maps to FreeDischarge, with no parameters.
                    item.flowControl = new Data.AnalysisModel.FreeDischarge();
                }
                outletDetails.Add(item);
            }
            //add drainage channel
            foreach (KeyValuePair<ObjectId, ChannelConnection> keyValue in DrainageSystemReader.ChannelConnections)
            {
                // A channel starting at this control becomes a free-discharge outlet pointing at
                // the channel's GUID, sharing the coordinate instance as its attachment point.
                if (oid == keyValue.Value.startConnectionId)
                {
                    Data.AnalysisModel.OutletDetail item = new Data.AnalysisModel.OutletDetail(ObjectId.Null)
                    {
                        attachmentPoint = coordinate,
                        flowControl = new Data.AnalysisModel.FreeDischarge()
                    };

                    PropertyNames.SetPropertyFromValue(item, PropertyNames.outletPropertyNames["name"], keyValue.Value.channelName);
                    PropertyNames.SetPropertyFromValue(item, PropertyNames.outletPropertyNames["connectedItemGUID"],
                        DrainageSystemReader.getGuidFromObject(keyValue.Value.channelId));
                    outletDetails.Add(item);
                }
            }

            // With no outfall detail, outfallDetail is not assigned here; a BaseOutfall yields a
            // fresh OutfallDetail, and any other outfall type throws.
            var outfalldetails = swcItem.GetOutfallDetail();
            if (outfalldetails != null)
            {
                if (outfalldetails.OutfallType != OutfallDetailOutfallType.BaseOutfall)
                {
                    throw new System.IO.InvalidDataException();
                }
                outfallDetail = new Data.AnalysisModel.OutfallDetail();
            }

            // Exceedance level, base level and depth above base are each read by mapped name, cast
            // to double and converted to metres.
            PropertyNames.SetPropertyFromValue(this, PropertyNames.swcPropertyNames["exceedanceLevel"],
UnitConversion.ConvertValueToMetres((double)PropertyNames.GetPropValue(swcItem, PropertyNames.swcPropertyNames["exceedanceLevel"].c3dPropertyName)));
            PropertyNames.SetPropertyFromValue(this, PropertyNames.swcPropertyNames["baseLevel"],
UnitConversion.ConvertValueToMetres((double)PropertyNames.GetPropValue(swcItem, PropertyNames.swcPropertyNames["baseLevel"].c3dPropertyName)));

            PropertyNames.SetPropertyFromValue(this, PropertyNames.swcPropertyNames["depthAboveBase"],
                UnitConversion.ConvertValueToMetres((double)PropertyNames.GetPropValue(swcItem, PropertyNames.swcPropertyNames["depthAboveBase"].c3dPropertyName)));
            // Infiltration rate and safety factor are copied through the mapping without unit
            // conversion.
            PropertyNames.SetPropertyFromProperty(this, PropertyNames.swcPropertyNames["sideInfiltrationRate"], swcItem);
            PropertyNames.SetPropertyFromProperty(this, PropertyNames.swcPropertyNames["safetyFactorInfil"], swcItem);
        }
        /// <summary>
        /// Returns an empty collection when the object is not a Civil entity. Otherwise it lists
        /// the ObjectId held in the Value of each CivilAttribute stored under the connected-parts
        /// attribute.
        /// </summary>
        public override ObjectIdCollection GetConnectedElements()
        {
            ObjectIdCollection connectedItemsId = new ObjectIdCollection();
            Autodesk.Civil.DatabaseServices.Entity swcEntityObject = oid.GetObject(OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Entity;

            if (swcEntityObject == null)
            {
                return connectedItemsId;
            }

            // The attribute result is cast directly to CivilAttribute[], and each entry's Value is
            // cast to ObjectId.
            CivilAttribute[] connectedParts = (CivilAttribute[])DatabaseUtils.GetAttribute(swcEntityObject, kAttrIdSWCConnectedParts);

            foreach (var part in connectedParts)
            {
                connectedItemsId.Add((ObjectId)part.Value);
            }

            return connectedItemsId;
        }
    }
}
