/*
 * Groups a drainage network's connections, structures, inflows and storm water controls. It also
 * offers a lookup by guid across all four lists.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Civil.IDDA.Data.Utils;

namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    public class DrainageNetwork
    {
        public string guid { get; set; } = "network1guid";
        public string label { get; set; } = "Drainage System";
        public List<Connection> connections { get; set; } = new List<Connection>();
        public List<BaseNode> structures { get; set; } = new List<BaseNode>();
        public List<Inflow> inflows { get; set; } = new List<Inflow>();
        public List<BaseNode> stormWaterControls { get; set; } = new List<BaseNode>();

        /// <summary>
        /// Builds a new combined list on each call, in the order connections, structures, inflows,
        /// storm water controls; the source lists are left unchanged.
        /// </summary>
        public List<BaseModel> getAllModels()
        {
            List<BaseModel> returnVal = new List<BaseModel>();
            returnVal.AddRange(connections.Cast<BaseModel>().ToList());
            returnVal.AddRange(structures.Cast<BaseModel>().ToList());
            returnVal.AddRange(inflows.Cast<BaseModel>().ToList());
            returnVal.AddRange(stormWaterControls.Cast<BaseModel>().ToList());

            return returnVal;
        }

        /// <summary>
        /// Returns the first model whose guid matches, in that same order, or null when none
        /// matches; each call rebuilds the combined list.
        /// </summary>
        public BaseModel? getModelByGuid(string guid)
        {
            return getAllModels().FirstOrDefault(m => m.guid == guid);
        }

        public DrainageNetwork() { }
    }
}
