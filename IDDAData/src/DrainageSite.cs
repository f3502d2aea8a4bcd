/*
 * Holds a drainage site and serializes it as the request body, nested under an "input" key.
 */
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Civil.IDDA.Data
{
    public class DrainageSite
    {
        public string version { get; set; } = "v1";
        public string name { get; set; } = "testFile";
        public Autodesk_aec_water_payload_elementSpec_analysisCriteria_1_0_1 analysisCriteria { get; set; }
            = new Autodesk_aec_water_payload_elementSpec_analysisCriteria_1_0_1();
        public List<DrainageNetwork> drainageNetworks { get; set; } = new List<DrainageNetwork>();

        /// <summary>
        /// Members set to null are left out; a new site writes version "v1" and name "testFile"
        /// under those property names as keys.
        /// </summary>
        public string GetServiceInput() => JsonConvert.SerializeObject(
            new Dictionary<string, DrainageSite> { { "input", this } }, 
            new JsonSerializerSettings() {NullValueHandling = NullValueHandling.Ignore }
        );
    }
}
