/*
 * Reads one connected drainage system out of the drawing and turns it into analysis models held in
 * a DrainageSite. readFromDatabase first records the upstream and downstream connection of every
 * channel in the active document. It then walks breadth-first from a starting object through each
 * model's connected elements and sorts every reached object into a new DrainageNetwork. Next it
 * maps object ids to GUIDs both ways, and finally has each model read its own data. The id/GUID
 * maps and the channel connection table are static, so every reader instance and the static
 * lookups share them, and they keep their contents until clearReader empties them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Autodesk.Civil.IDDA.Data.Utils;
using Channel = Autodesk.Civil.IDDA.Data.AnalysisModel.Channel;
using CivilChannel = Autodesk.Civil.DatabaseServices.Channel;
using StormWaterControl = Autodesk.Civil.DatabaseServices.StormWaterControl;

namespace Autodesk.Civil.IDDA.Data
{
    /// <summary>
    /// Reads a drainage system from the current drawing into a DrainageSite object.
    /// </summary>
    public class DrainageSystemReader
    {
        private static Dictionary<ObjectId, string> Id2Guid { get; set; } = new Dictionary<ObjectId, string>();
        private static Dictionary<string, ObjectId> Guid2Id { get; set; } = new Dictionary<string, ObjectId>();
        /// <summary>
        /// Each readFromDatabase call appends one network to this site, and the helpers always work
        /// on the last network in the list.
        /// </summary>
        public DrainageSite DS { get; set; } = new DrainageSite();
        /// <summary>
        /// Keyed by channel id. Entries are only added and never replaced, so a channel that is
        /// already present keeps the connections captured when it was first seen.
        /// </summary>
        public static Dictionary<ObjectId, ChannelConnection> ChannelConnections = new Dictionary<ObjectId, ChannelConnection>();

        // The constants used to reference Structure attributes
        // these values are not to be converted to an enum
        private const uint kAttrIdStructureInletType = 17150287u;

        private enum StructureType
        {
            kStructureUndefinedType = 0,
            kStructureGrateInlet = 1,
            kStructureCurbInlet = 2,
            kStructureCombinationInlet = 3,
            kStructureOutfall = 4,
            kStructureManhole = 5,
        };

        /// <summary>
        /// Resets the site after it has been read so that you can handle another site.
        /// </summary>
        public void clearReader()
        {
            // Replacing the site and emptying the static tables lets the next read start with no
            // networks and no mappings, so GenerateGuidOidMapping does not meet keys left from an
            // earlier read.
            DS = new DrainageSite();
            Id2Guid.Clear();
            Guid2Id.Clear();
            ChannelConnections.Clear();
        }

        /// <summary>
        /// Reads the drainage system from the current drawing.
        /// </summary>
        /// <param name="oidDrainageObject">The starting point of the drainage system.</param>
        public void readFromDatabase(ObjectId oidDrainageObject)
        {
            // A null or erased start id leaves the site unchanged and adds no network.
            if (!oidDrainageObject.IsValid)
            {
                return;
            }

            // The transaction is never committed. It only keeps the objects opened for reading by
            // the helpers' GetObject calls valid, and it is disposed when the block ends.
            using (var trans = oidDrainageObject.Database.TransactionManager.StartTransaction())
            {
                var oidToVisitQueue = new Queue();
                oidToVisitQueue.Enqueue(oidDrainageObject);

                // Must run before the walk, because IsEndingStructure checks whether a structure
                // is a channel's upstream end while structures are being classified.
                GenerateChannelConnection();

                ConcludeConnectedElements(oidToVisitQueue);
                // GenerateGuidOidMapping and GenerateAnalysisModels both read the last network, so
                // they need the network that ConcludeConnectedElements appends. The mapping is
                // filled before any model reads its data.
                GenerateGuidOidMapping();

                GenerateAnalysisModels();
            }
        }

        /// <summary>
        /// Gets the ObjectId of an object from its GUID.
        /// </summary>
        /// <param name="guid">The object GUID.</param>
        /// <returns>An ObjectId.</returns>
        public static ObjectId getObjectFromGuid(string guid)
        {
            // Returns ObjectId.Null for a GUID that is not mapped, for example before any read or
            // after clearReader.
            return Guid2Id.TryGetValue(guid, out ObjectId objectId) ? objectId : ObjectId.Null;
        }

        /// <summary>
        /// Gets the GUID of an object from its ObjectId.
        /// </summary>
        /// <param name="oid">The object ObjectId.</param>
        /// <returns>A GUID.</returns>
        public static string getGuidFromObject(ObjectId oid)
        {
            // An empty string marks an unmapped id, and isConnectedToNetwork tests for exactly
            // that value.
            return Id2Guid.TryGetValue(oid, out string guid) ? guid : string.Empty;
        }

        /// <summary>
        /// True when the object itself is already mapped, or when one of its direct neighbours is;
        /// only one step of neighbours is checked. An object whose class has no model has no
        /// neighbours here. Any exception is written to the console and becomes false.
        /// </summary>
        public bool isConnectedToNetwork(ObjectId oidDrainageObject)
        {
            if (getGuidFromObject(oidDrainageObject) != string.Empty)
            {
                return true;
            }

            try
            {
                var objectModel = GetObjectModel(oidDrainageObject);
                ObjectIdCollection neighbors = new ObjectIdCollection();
                if (objectModel != null)
                {
                    neighbors = objectModel.GetConnectedElements();
                }
                foreach (ObjectId neighbor in neighbors)
                {
                    if (neighbor.IsValid && getGuidFromObject(neighbor) != string.Empty)
                    {
                        return true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return false;
        }

        private void GenerateGuidOidMapping()
        {
            // Only the newest network's models are added, so ids mapped by earlier reads stay in
            // the tables as well.
            foreach (var item in DS.drainageNetworks[DS.drainageNetworks.Count - 1].getAllModels())
            {
                // Autodesk.AutoCAD.DatabaseServices.ObjectId only contains a unique id in one drawing
                // When copying objects and pasting them in a new drawing, ObjectId will change, but guid won't change
                Id2Guid.Add(item.oid, item.guid);
                // Dictionary.Add throws on a key that is already present, so an id or GUID that is
                // still mapped from an earlier read stops readFromDatabase here.
                Guid2Id.Add(item.guid, item.oid);
            }
        }

        private void GenerateChannelConnection()
        {
            // Collects every channel in the active document, not only the channels reachable from
            // the start object, so IsEndingStructure can also see channels that start outside the
            // walked network.
            var channelIds = CivilDocumentDrainageChannelExtension.GetChannelIds(CivilApplication.ActiveDocument);
            foreach (ObjectId channelId in channelIds)
            {
                if (!ChannelConnections.ContainsKey(channelId))
                {
                    // Ids that do not open as channels get no entry.
                    if (channelId.GetObject(OpenMode.ForRead) is CivilChannel channel)
                    {
                        ChannelConnection item = new ChannelConnection();
                        item.channelId = channelId;
                        item.channelName = channel.Name;
                        item.startConnectionId = channel.StartConnectionId;
                        item.endConnectionId = channel.EndConnectionId;
                        ChannelConnections.Add(channelId, item);
                    }
                }
            }
        }

        private void GenerateAnalysisModels()
        {
            foreach (var item in DS.drainageNetworks[DS.drainageNetworks.Count - 1].getAllModels())
            {
                item.readFromDatabase();
            }
        }

        /// <summary>
        /// Builds a model only to ask it for its neighbours, using the same class split as
        /// ConcludeConnectedElements. A structure that has no outflowing pipe and starts no channel
        /// becomes a BaseStructure flagged true. An inlet of a defined, non-outfall type that
        /// drains on becomes a Manhole. Other classes, and structure ids that do not open as
        /// Structure, give null.
        /// </summary>
        private BaseModel? GetObjectModel(ObjectId oidDrainageObject)
        {
            if (oidDrainageObject.ObjectClass == RXObject.GetClass(typeof(Pipe)))
            {
                return new Connection(oidDrainageObject);
            }
            else if (oidDrainageObject.ObjectClass == RXObject.GetClass(typeof(CivilChannel)))
            {
                return new Channel(oidDrainageObject);
            }
            else if (oidDrainageObject.ObjectClass == RXObject.GetClass(typeof(Structure)))
            {
                if (oidDrainageObject.GetObject(OpenMode.ForRead) is Structure structure)
                {
                    if (IsEndingStructure(structure))
                    {
                        return new BaseStructure(oidDrainageObject, true);
                    }
                    else if (IsBaseStructure(structure))
                    {
                        return new BaseStructure(oidDrainageObject, structure.StructureType == PipeNetworkStructureType.Outfall);
                    }
                    else
                    {
                        return new Manhole(oidDrainageObject);
                    }
                }
            }
            else if (oidDrainageObject.ObjectClass == RXObject.GetClass(typeof(Catchment)))
            {
                return new Inflow(oidDrainageObject);
            }
            else if (oidDrainageObject.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(StormWaterControl))))
            {
                return Utils.Utils.CreateStormWaterControl(oidDrainageObject);
            }
            return null;
        }

        /// <summary>
        /// Breadth-first walk: each dequeued id is turned into a model, its valid neighbours that
        /// are not yet visited are queued, and the id is added to visited once. A neighbour can be
        /// queued twice before it is first dequeued, but the Contains check stops a second entry,
        /// so visited lists each reached object once, in first-visit order.
        /// </summary>
        private void ConcludeConnectedElements(Queue oidToVisitQueue)
        {
            if (oidToVisitQueue.Count == 0)
            {
                return;
            }
            // A Queue is used as an ordered list, so the network keeps the discovery order of its
            // objects; Contains on it is a linear scan.
            var visited = new Queue();
            try
            {
                while (oidToVisitQueue.Count > 0)
                {
                    var item = oidToVisitQueue.Dequeue();
                    if (item != null)
                    {
                        var oid = (ObjectId)item;
                        // An object of an unsupported class gives a null model and no neighbours,
                        // which ends the walk on that branch. The object is still recorded in
                        // visited and is then dropped in the second pass.
                        var objectModel = GetObjectModel(oid);
                        ObjectIdCollection neighbors = new ObjectIdCollection();
                        if (objectModel != null)
                        {
                            neighbors = objectModel.GetConnectedElements();
                        }
                        foreach (ObjectId neighbor in neighbors)
                        {
                            if (neighbor.IsValid && !visited.Contains(neighbor))
                            {
                                oidToVisitQueue.Enqueue(neighbor);
                            }
                        }
                        if (!visited.Contains(oid))
                        {
                            visited.Enqueue(oid);
                        }
                    }
                }

                // Added only after the traversal; an exception during the walk or the
                // classification is passed on to the caller, so no missing or partial network is
                // read on.
                DS.drainageNetworks.Add(new DrainageNetwork());

                // The second pass sorts each visited id by its runtime class. Pipes and channels
                // both go into connections, and the other classes go into structures, inflows or
                // storm water controls; ids of any other class are skipped.
                foreach (var item in visited)
                {
                    if (item is ObjectId objectId && objectId.IsValid)
                    {
                        if (objectId.ObjectClass == RXObject.GetClass(typeof(Pipe)))
                        {
                            var conn = new Connection(objectId);
                            DS.drainageNetworks[DS.drainageNetworks.Count - 1].connections.Add(conn);
                        }
                        else if (objectId.ObjectClass == RXObject.GetClass(typeof(CivilChannel)))
                        {
                            var channel = new Channel(objectId);
                            DS.drainageNetworks[DS.drainageNetworks.Count - 1].connections.Add(channel);
                        }
                        else if (objectId.ObjectClass == RXObject.GetClass(typeof(Structure)))
                        {
                            // A structure-class id that does not open as a Structure throws
                            // InvalidDataException, which the general handler logs and rethrows.
                            var structure = objectId.GetObject(OpenMode.ForRead) as Structure;
                            if (structure == null)
                                throw new InvalidDataException();

                            // Ending structures are tested first, so a non-outfall inlet with no
                            // outflowing pipe still becomes a BaseStructure flagged true rather
                            // than a Manhole.
                            if (IsEndingStructure(structure))
                            {
                                var baseStructure = new BaseStructure(objectId, true);
                                DS.drainageNetworks[DS.drainageNetworks.Count - 1].structures.Add(baseStructure);
                            }
                            else if (IsBaseStructure(structure))
                            {
                                // Here the flag is true only for outfall types.
                                var baseStructure = new BaseStructure(objectId, structure.StructureType == PipeNetworkStructureType.Outfall);
                                DS.drainageNetworks[DS.drainageNetworks.Count - 1].structures.Add(baseStructure);
                            }
                            else
                            {
                                var manhole = new Manhole(objectId);
                                DS.drainageNetworks[DS.drainageNetworks.Count - 1].structures.Add(manhole);
                            }
                        }
                        else if (objectId.ObjectClass == RXObject.GetClass(typeof(Catchment)))
                        {
                            Inflow inflow = new Inflow(objectId);
                            DS.drainageNetworks[DS.drainageNetworks.Count - 1].inflows.Add(inflow);
                        }
                        else if (objectId.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(StormWaterControl))))
                        {
                            // Storm water controls that the helper cannot create are left out of
                            // the network.
                            var swc = Utils.Utils.CreateStormWaterControl(objectId);
                            if (swc != null)
                            {
                                DS.drainageNetworks[DS.drainageNetworks.Count - 1].stormWaterControls.Add(swc);
                            }
                        }
                    }
                }
            }
            catch (InvalidOperationException e)
            {
                // Both handlers only log and rethrow the original exception, so readFromDatabase
                // stops before the mapping and model-reading steps.
                Console.WriteLine(e.Message);
                throw;
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// True for outfalls, for structures of undefined type and for any part that is not an
        /// inlet. Only inlets of a defined, non-outfall type fall through to Manhole in the
        /// callers.
        /// </summary>
        private static Boolean IsBaseStructure(Structure structure)
        {
            return structure.StructureType == PipeNetworkStructureType.Outfall || structure.StructureType == PipeNetworkStructureType.Undefined || structure.PartType != PartType.Inlet;
        }

        /// <summary>
        /// A structure ends the system when none of its pipes flows out of it and no channel starts
        /// at it. For Inbound, Outbound and InOut pipes the structure's own flow report decides.
        /// For an Undefined direction, a pipe counts as flowing out when this structure is the
        /// pipe's start. Example: one Undefined pipe that starts at another structure, with no
        /// channel starting here, gives true. Pipe ids that do not open as Pipe are ignored.
        /// </summary>
        public static Boolean IsEndingStructure(Structure structure)
        {
            var numberOfPipes = structure.ConnectedPipesCount;
            for (int pipeIndex = 0; pipeIndex < numberOfPipes; pipeIndex++)
            {
                ObjectId pipeId = structure.get_ConnectedPipe(pipeIndex);
                if (pipeId.GetObject(OpenMode.ForRead) is Pipe pipe)
                {
                    var isFlowingOut = false;
                    switch (pipe.FlowDirection)
                    {
                        case FlowDirectionType.Inbound:
                            isFlowingOut = structure.IsConnectedPipeFlowingOut(pipeIndex);
                            break;
                        case FlowDirectionType.Outbound:
                        case FlowDirectionType.InOut:
                            isFlowingOut = structure.IsConnectedPipeFlowingOut(pipeIndex);
                            break;
                        case FlowDirectionType.Undefined:
                            isFlowingOut = pipe.StartStructureId == structure.ObjectId;
                            break;
                    }
                    if (isFlowingOut)
                    {
                        return false;
                    }
                }
            }
            // A channel whose upstream end is this structure counts as outflow. This test relies
            // on ChannelConnections having been filled by GenerateChannelConnection.
            var structureId = structure.ObjectId;
            foreach (var item in ChannelConnections)
            {
                if (structureId == item.Value.startConnectionId)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
