/*
 * Holds two process-wide lookup tables and fills them once: a set of base types, and a dictionary
 * from `$typeid` strings to the info-object classes that carry those ids. Both tables start empty,
 * so Initialize_globals must run before either is read. Both are public, mutable static fields
 * shared by every caller.
 */
namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    // Contains some global variable definitions used in autogen classes
    public class Globals
    {
        /// <summary>
        /// Holds the eleven base types added in Initialize_globals. Because it is a HashSet, adding
        /// a type twice still leaves one entry. Its count also serves as the marker that
        /// initialization has already run.
        /// </summary>
        public static System.Collections.Generic.HashSet<System.Type> global_types = new System.Collections.Generic.HashSet<System.Type>();

        /// <summary>
        /// Maps each typeid string to the class that goes with it. Keys use the dictionary's
        /// default comparer, which is ordinal and case-sensitive, so an id that differs only in
        /// letter case finds no entry.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, System.Type> global_typeid2ClassType_dict = new System.Collections.Generic.Dictionary<string, System.Type>();

        /// <summary>
        /// Fills both tables the first time it is called; any later call returns at the guard and
        /// changes neither table. The guard is needed because Dictionary.Add throws
        /// ArgumentException when a key is already present, so a second run without it would fail
        /// on its first id.
        /// </summary>
        public static void Initialize_globals()
        {
            // The set is filled before the dictionary, so a non-empty set is taken to mean both
            // tables are ready. If only global_types were cleared and this method called again, it
            // would re-add keys the dictionary already holds and throw.
            if (global_types.Count > 0) {
                return;
            }

            // The order of these adds has no effect, since a HashSet keeps no order that callers
            // can rely on.
            global_types.Add(typeof(Water_stormWaterControl_infoObj_base));
            global_types.Add(typeof(CrossSection_infoObj_base));
            global_types.Add(typeof(Water_structure_infoObj_base));
            global_types.Add(typeof(FlowControl_infoObj_base));
            global_types.Add(typeof(Water_connection_infoObj_base));
            global_types.Add(typeof(OutfallDetail_infoObj_base));
            global_types.Add(typeof(RunOffDetails_infoObj_base));
            global_types.Add(typeof(VelocityCalculation_infoObj_base));
            global_types.Add(typeof(Water_inflow_infoObj_base));
            global_types.Add(typeof(CapacityDetails_infoObj_base));
            global_types.Add(typeof(InfiltrationMethod_infoObj_base));

            // Every key must be distinct. A repeated id makes Add throw during the very first
            // initialization, leaving the dictionary partly filled. Because the set is already
            // non-empty by then, later calls return early and do not retry.
            global_typeid2ClassType_dict.Add("autodesk.aec.water:component.catchment-1.0.1", typeof(Autodesk_aec_water_component_catchment_1_0_1_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:component.connection-1.0.0", typeof(Autodesk_aec_water_component_connection_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:component.endTreatment-1.0.0", typeof(Autodesk_aec_water_component_endTreatment_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:component.hydraulicConnection-1.0.0", typeof(Autodesk_aec_water_component_hydraulicConnection_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:component.manhole-1.0.0", typeof(Autodesk_aec_water_component_manhole_1_0_0_infoObj));
            // The version is part of each key. Pond and catchment are registered only at 1.0.1, so
            // a 1.0.0 id for either finds no entry.
            global_typeid2ClassType_dict.Add("autodesk.aec.water:component.pond-1.0.1", typeof(Autodesk_aec_water_component_pond_1_0_1_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:component.tank-1.0.0", typeof(Autodesk_aec_water_component_tank_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:component.structure-1.0.0", typeof(Autodesk_aec_water_component_structure_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:crossSection.circular-1.0.0", typeof(Autodesk_aec_water_crossSection_circular_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:crossSection.custom-1.0.0", typeof(Autodesk_aec_water_crossSection_custom_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:crossSection.rectangular-1.0.0", typeof(Autodesk_aec_water_crossSection_rectangular_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:crossSection.triangular-1.0.0", typeof(Autodesk_aec_water_crossSection_triangular_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:inlet.lowHighFlow-1.0.0", typeof(Autodesk_aec_water_inlet_lowHighFlow_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:inlet.noRestriction-1.0.0", typeof(Autodesk_aec_water_inlet_noRestriction_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:inlet.ratedByFlow-1.0.0", typeof(Autodesk_aec_water_inlet_ratedByFlow_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:outfall.fixedSurcharge-1.0.0", typeof(Autodesk_aec_water_outfall_fixedSurcharge_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:outfall.freeDischarge-1.0.0", typeof(Autodesk_aec_water_outfall_freeDischarge_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:outfall.variableSurcharge-1.0.0", typeof(Autodesk_aec_water_outfall_variableSurcharge_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.depthFlow-1.0.0", typeof(Autodesk_aec_water_outlet_depthFlow_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.filtration-1.0.0", typeof(Autodesk_aec_water_outlet_filtration_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.flapValve-1.0.0", typeof(Autodesk_aec_water_outlet_flapValve_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.freeDischarge-1.0.0", typeof(Autodesk_aec_water_outlet_freeDischarge_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.gate-1.0.0", typeof(Autodesk_aec_water_outlet_gate_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.harvestingFlow-1.0.0", typeof(Autodesk_aec_water_outlet_harvestingFlow_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.hydrobrake-1.0.0", typeof(Autodesk_aec_water_outlet_hydrobrake_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.levelControlledPump-1.0.0", typeof(Autodesk_aec_water_outlet_levelControlledPump_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.orifice-1.0.0", typeof(Autodesk_aec_water_outlet_orifice_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.pump-1.0.0", typeof(Autodesk_aec_water_outlet_pump_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.siphon-1.0.0", typeof(Autodesk_aec_water_outlet_siphon_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.vNotchWeir-1.0.0", typeof(Autodesk_aec_water_outlet_vNotchWeir_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.weir-1.0.0", typeof(Autodesk_aec_water_outlet_weir_1_0_0_infoObj));
            // Both known-rainfall ids read into the one known-rainfall class.
            global_typeid2ClassType_dict.Add("autodesk.aec.water:rainfall.knownRainfall.rainfall-1.0.0", typeof(Autodesk_aec_water_rainfall_knownRainfall_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:rainfall.knownRainfall-1.0.0", typeof(Autodesk_aec_water_rainfall_knownRainfall_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:distributionBasedRainfall-1.0.0", typeof(Autodesk_aec_water_distributionBasedRainfall_1_0_0_infoObj));
            // This key equals the default Typeid of
            // Autodesk_aec_water_rainfall_scsRainfall_rainfall_1_0_0_infoObj, so the string here
            // and the one in that class must be changed together.
            global_typeid2ClassType_dict.Add("autodesk.aec.water:rainfall.scsRainfall.rainfall-1.0.0", typeof(Autodesk_aec_water_rainfall_scsRainfall_rainfall_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:runoffDetails.scs-1.0.0", typeof(Autodesk_aec_water_runoffDetails_scs_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:runoffDetails.swmm-1.0.0", typeof(Autodesk_aec_water_runoffDetails_swmm_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:runoffDetails.swmm.greenAmpt-1.0.0", typeof(Autodesk_aec_water_runoffDetails_swmm_greenAmpt_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:runoffDetails.swmm.horton-1.0.0", typeof(Autodesk_aec_water_runoffDetails_swmm_horton_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:runoffDetails.swmm.scsCn-1.0.0", typeof(Autodesk_aec_water_runoffDetails_swmm_scsCn_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:runoffDetails.timeOfConcentration-1.0.0", typeof(Autodesk_aec_water_runoffDetails_timeOfConcentration_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:velocityCalculation.colebrookWhite-1.0.0", typeof(Autodesk_aec_water_velocityCalculation_colebrookWhite_1_0_0_infoObj));
            global_typeid2ClassType_dict.Add("autodesk.aec.water:velocityCalculation.manningsRoughness-1.0.0", typeof(Autodesk_aec_water_velocityCalculation_manningsRoughness_1_0_0_infoObj));
            // This is the only entry outside the water prefix, but it follows the same pattern: an
            // id mapped to its infoObj class.
            global_typeid2ClassType_dict.Add("autodesk.aec:property.guid-1.0.0", typeof(Autodesk_aec_property_guid_1_0_0_infoObj));
        }
    }
}
#pragma warning restore  // Enable all warnings
