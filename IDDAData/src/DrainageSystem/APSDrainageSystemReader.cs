/*
 * Finds the display name of a drainage-system element by its key. It searches the payload's
 * Connections, Structures, Inflows and StormWaterControls dictionaries in that order and reads
 * Name from the typed object in the first match. It returns null when no dictionary holds the key,
 * or when the match is of a type the switches do not list.
 */
using Autodesk.Civil.IDDA.Data.AnalysisModel;

namespace Autodesk.Civil.IDDA.Data.DrainageSystem
{
    /// <summary>
    /// This class is used to operate the DrainageSystem class.
    /// </summary>
    public class APSDrainageSystemReader
    {
        /// <summary>
        /// Starts as a new payload object, so it is not null before a caller assigns one; the
        /// static lookup below takes its payload as a parameter instead.
        /// </summary>
        public Autodesk_aec_water_payload_idda_drainageSystem_1_0_0 DS { get; set; } = new Autodesk_aec_water_payload_idda_drainageSystem_1_0_0();

        public static string? GetNodeNameByGuid(Autodesk_aec_water_payload_idda_drainageSystem_1_0_0 ds, string guid)
        {
            // A key found here ends the search even when the switch yields null, so the later
            // dictionaries are not checked for it.
            if (ds.Connections != null && ds.Connections.TryGetValue(guid, out var connection))
            {
                return connection.WaterConnection switch
                {
                    Autodesk_aec_water_component_connection_1_0_0_infoObj conn => conn.Value.Name,
                    Autodesk_aec_water_component_hydraulicConnection_1_0_0_infoObj hyd => hyd.Value.Name,
                    _ => null
                };
            }

            if (ds.Structures != null && ds.Structures.TryGetValue(guid, out var structure))
            {
                return structure.WaterStructure switch
                {
                    Autodesk_aec_water_component_structure_1_0_0_infoObj st => st.Value.Name,
                    Autodesk_aec_water_component_manhole_1_0_0_infoObj mh => mh.Value.Name,
                    Autodesk_aec_water_component_endTreatment_1_0_0_infoObj et => et.Value.Name,
                    _ => null
                };
            }

            // Unlike the other branches, a non-catchment inflow fails the whole condition and the
            // search goes on to StormWaterControls.
            if (ds.Inflows != null && ds.Inflows.TryGetValue(guid, out var inflow) &&
                inflow.WaterInflow is Autodesk_aec_water_component_catchment_1_0_1_infoObj catchment)
            {
                return catchment.Value.Name;
            }

            if (ds.StormWaterControls != null && ds.StormWaterControls.TryGetValue(guid, out var control))
            {
                return control.WaterStormWaterControl switch
                {
                    Autodesk_aec_water_component_pond_1_0_1_infoObj pond => pond.Value.Name,
                    Autodesk_aec_water_component_tank_1_0_0_infoObj tank => tank.Value.Name,
                    _ => null
                };
            }
            return null;
        }
    }
}
