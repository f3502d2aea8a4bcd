/*
 * Reads a structure from the drawing into the analysis model. readFromDatabase opens the object,
 * fills name, coordinate, inlets and outlets through ReadStructureNode, then adds an outfall
 * detail when the constructor flagged one. Inlets and outlets come from three sources: connected
 * pipes split by flow direction, catchments whose reference structure is this one, and channel
 * ends listed in DrainageSystemReader.ChannelConnections. If that dictionary is empty when a
 * structure is read, no channel inlets or outlets are added. StructureConnectedElements gathers
 * ids from the same three sources for GetConnectedElements, and ReadStructureNode accepts any
 * BaseNode, not only this class.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.IDDA.Data.Utils;

// Units: Meters(m), Square meters(m2), Cubic meters(m3), Cubic meters per seconds(m3/s), Kilopascal(kPa), degrees(°)
namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    /// <summary>
    /// A plain structure of a pipe network (a junction, an outfall, any structure that is not an
    /// inlet). Its inlets are the pipes and channels flowing into it and the catchments draining
    /// to it; its outlets are the pipes and channels flowing out of it.
    /// </summary>
    public class BaseStructure : BaseNode
    {
        /// <summary>
        /// Set once by the constructor; it only decides whether readFromDatabase attaches an
        /// OutfallDetail.
        /// </summary>
        private readonly bool isOutfall;

        public BaseStructure(ObjectId oidObject, bool isOutfall) : base(oidObject)
        {
            this.isOutfall = isOutfall;
        }

        public override void readFromDatabase()
        {
            Structure structure = oid.GetObject(OpenMode.ForRead) as Structure;
            // The as-cast yields null for any object that is not a Structure, which is rejected
            // here rather than read as the wrong kind.
            if (structure == null)
            {
                throw new System.IO.InvalidDataException();
            }
            ReadStructureNode(this, structure);
            // This runs after ReadStructureNode, which never sets outfallDetail, so a structure
            // not flagged as an outfall keeps it null.
            if (isOutfall)
            {
                outfallDetail = new OutfallDetail();
            }
        }

        public override ObjectIdCollection GetConnectedElements()
        {
            return StructureConnectedElements(oid);
        }

        /// <summary>
        /// Reads what every kind of structure has: name, location, inlets and outlets.
        /// </summary>
        internal static void ReadStructureNode(BaseNode node, Structure structure)
        {
            node.name = structure.Name;
            // Drawing units are converted to metres; this one Point3D instance is then shared as
            // attachmentPoint by every inlet and outlet created below.
            node.coordinate = new Point3D
            {
                x = UnitConversion.ConvertValueToMetres(structure.Position.X),
                y = UnitConversion.ConvertValueToMetres(structure.Position.Y),
                z = UnitConversion.ConvertValueToMetres(structure.Position.Z)
            };
            // The lists are replaced, not appended to, so reading the same node twice does not
            // duplicate entries.
            node.inletDetails = new List<InletDetail>();
            node.outletDetails = new List<OutletDetail>();

            for (int pipeIndex = 0; pipeIndex < structure.ConnectedPipesCount; pipeIndex++)
            {
                ObjectId pipeId = structure.get_ConnectedPipe(pipeIndex);
                // Each connected pipe lands in exactly one list: a pipe flowing out becomes an
                // outlet, any other pipe an inlet.
                if (structure.IsConnectedPipeFlowingOut(pipeIndex))
                {
                    var outlet = new OutletDetail(pipeId) { attachmentPoint = node.coordinate };
                    outlet.readFromDatabase();
                    node.outletDetails.Add(outlet);
                }
                else
                {
                    var inlet = new InletDetail(pipeId) { attachmentPoint = node.coordinate };
                    inlet.readFromDatabase();
                    node.inletDetails.Add(inlet);
                }
            }

            // Catchments are added after pipes, so in inletDetails the pipe inlets always come
            // first.
            foreach (ObjectId catchmentId in CatchmentsDrainingTo(node.oid))
            {
                var inlet = new InletDetail(catchmentId) { attachmentPoint = node.coordinate };
                inlet.readFromDatabase();
                node.inletDetails.Add(inlet);
            }

            // Channels join a structure by their ends, as they join storm water controls.
            foreach (KeyValuePair<ObjectId, ChannelConnection> keyValue in DrainageSystemReader.ChannelConnections)
            {
                // The start and end checks are independent, so a channel that starts and ends at
                // the same node gives it both an inlet and an outlet.
                if (node.oid == keyValue.Value.endConnectionId)
                {
                    // With ObjectId.Null the base constructor gives this inlet a new random guid
                    // on each read; the channel is identified only through connectedItemsGUID.
                    var inlet = new InletDetail(ObjectId.Null)
                    {
                        attachmentPoint = node.coordinate,
                        capacityDetails = new NoRestriction()
                    };
                    PropertyNames.SetPropertyFromValue(inlet, PropertyNames.inletPropertyNames["name"], keyValue.Value.channelName);
                    inlet.connectedItemsGUID.Add(DrainageSystemReader.getGuidFromObject(keyValue.Value.channelId));
                    node.inletDetails.Add(inlet);
                }
                if (node.oid == keyValue.Value.startConnectionId)
                {
                    var outlet = new OutletDetail(ObjectId.Null)
                    {
                        attachmentPoint = node.coordinate,
                        flowControl = new FreeDischarge()
                    };
                    PropertyNames.SetPropertyFromValue(outlet, PropertyNames.outletPropertyNames["name"], keyValue.Value.channelName);
                    PropertyNames.SetPropertyFromValue(outlet, PropertyNames.outletPropertyNames["connectedItemGUID"],
                        DrainageSystemReader.getGuidFromObject(keyValue.Value.channelId));
                    node.outletDetails.Add(outlet);
                }
            }
        }

        /// <summary>
        /// The pipes connected to the structure, the channels ending or starting at it and the
        /// catchments draining to it.
        /// </summary>
        internal static ObjectIdCollection StructureConnectedElements(ObjectId oid)
        {
            ObjectIdCollection ids = new ObjectIdCollection();
            if (oid.GetObject(OpenMode.ForRead) is Structure structure)
            {
                for (int pipeIndex = 0; pipeIndex < structure.ConnectedPipesCount; pipeIndex++)
                {
                    ids.Add(structure.get_ConnectedPipe(pipeIndex));
                }
            }
            foreach (KeyValuePair<ObjectId, ChannelConnection> keyValue in DrainageSystemReader.ChannelConnections)
            {
                // The dictionary key is added once per channel, even when the channel both starts
                // and ends at this node.
                if (oid == keyValue.Value.startConnectionId || oid == keyValue.Value.endConnectionId)
                {
                    ids.Add(keyValue.Key);
                }
            }
            foreach (ObjectId catchmentId in CatchmentsDrainingTo(oid))
            {
                ids.Add(catchmentId);
            }
            return ids;
        }

        private static IEnumerable<ObjectId> CatchmentsDrainingTo(ObjectId structureId)
        {
            // Every catchment in the drawing is opened and its reference structure compared; Where
            // is deferred, so this scan runs each time the result is enumerated.
            return CivilDocumentCatchmentExtension.GetCatchmentIds(CivilDocument.GetCivilDocument(structureId.Database))
                .Cast<ObjectId>()
                .Where(id => id.GetObject(OpenMode.ForRead) is Catchment catchment
                    && catchment.ReferencePipeNetworkStructureId == structureId);
        }
    }
}
