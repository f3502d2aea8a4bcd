/*
 * Lets Json.NET read and write a set of polymorphic schema objects by a "$typeid" string. Globals
 * holds two shared tables, the base types the converter claims and the map from type id to
 * concrete class, filled once by Initialize_globals, which each converter entry point that reads
 * them calls first. On reading, the whole JSON object is loaded, its "$typeid" picks the concrete
 * class and Json.NET fills that class with the same serializer. On writing, each readable public
 * property of the value's runtime type goes out under its JSON name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// The tables are static and shared by every converter instance; nothing here clears them.
/// </summary>
public class Globals
{
    /// <summary>
    /// CanConvert matches against the exact declared type, so a subclass or a type absent here is
    /// not handled by the converter.
    /// </summary>
    public static HashSet<Type> global_types = new HashSet<Type>();

    /// <summary>
    /// Keys are compared ordinally and case-sensitively, version suffix included, so an id must
    /// match character for character.
    /// </summary>
    public static Dictionary<string, Type> global_typeid2ClassType_dict = new Dictionary<string, Type>();

    /// <summary>
    /// The guard tests only global_types: once it holds anything, nothing more is added, so a
    /// second call does not repeat the Add calls, which would throw on the dictionary's duplicate
    /// keys. If other code adds to global_types before the first call, the type-id map is never
    /// filled.
    /// </summary>
    public static void Initialize_globals()
    {
        if (global_types.Count > 0)
            return;

        // Only these base types are claimed; ToObject in ReadJson, asked for a concrete class from
        // the map, gets false from CanConvert and so does not pick this converter again through
        // that check.
        global_types.Add(typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Water_stormWaterControl_infoObj_base));

        global_types.Add(typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.CrossSection_infoObj_base));

        global_types.Add(typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Water_structure_infoObj_base));

        global_types.Add(typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.FlowControl_infoObj_base));

        global_types.Add(typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Water_connection_infoObj_base));

        global_types.Add(typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.OutfallDetail_infoObj_base));

        global_types.Add(typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.RunOffDetails_infoObj_base));

        global_types.Add(typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.VelocityCalculation_infoObj_base));

        global_types.Add(typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Water_inflow_infoObj_base));

        global_types.Add(typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.CapacityDetails_infoObj_base));

        global_types.Add(typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.InfiltrationMethod_infoObj_base));
        // Each key is the exact "$typeid" string ReadJson expects; an object marked
        // catchment-1.0.0 finds no entry, since only 1.0.1 is listed, and ends in "Unknown type".
        global_typeid2ClassType_dict.Add("autodesk.aec.water:component.catchment-1.0.1", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_component_catchment_1_0_1_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:component.connection-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_component_connection_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:component.endTreatment-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_component_endTreatment_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:component.hydraulicConnection-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_component_hydraulicConnection_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:component.manhole-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_component_manhole_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:component.pond-1.0.1", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_component_pond_1_0_1_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:component.tank-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_component_tank_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:component.structure-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_component_structure_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:crossSection.circular-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_crossSection_circular_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:crossSection.custom-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_crossSection_custom_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:crossSection.rectangular-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_crossSection_rectangular_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:crossSection.triangular-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_crossSection_triangular_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:inlet.lowHighFlow-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_inlet_lowHighFlow_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:inlet.noRestriction-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_inlet_noRestriction_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:inlet.ratedByFlow-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_inlet_ratedByFlow_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:outfall.fixedSurcharge-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_outfall_fixedSurcharge_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:outfall.freeDischarge-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_outfall_freeDischarge_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:outfall.variableSurcharge-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_outfall_variableSurcharge_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.depthFlow-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_outlet_depthFlow_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.filtration-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_outlet_filtration_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.flapValve-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_outlet_flapValve_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.freeDischarge-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_outlet_freeDischarge_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.gate-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_outlet_gate_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.harvestingFlow-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_outlet_harvestingFlow_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.hydrobrake-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_outlet_hydrobrake_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.levelControlledPump-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_outlet_levelControlledPump_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.orifice-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_outlet_orifice_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.pump-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_outlet_pump_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.siphon-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_outlet_siphon_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.vNotchWeir-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_outlet_vNotchWeir_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:outlet.weir-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_outlet_weir_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:rainfall.knownRainfall.rainfall-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_rainfall_knownRainfall_rainfall_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:distributionBasedRainfall-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_distributionBasedRainfall_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:runoffDetails.scs-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_runoffDetails_scs_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:runoffDetails.swmm-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_runoffDetails_swmm_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:runoffDetails.swmm.greenAmpt-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_runoffDetails_swmm_greenAmpt_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:runoffDetails.swmm.horton-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_runoffDetails_swmm_horton_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:runoffDetails.swmm.scsCn-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_runoffDetails_swmm_scsCn_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:runoffDetails.timeOfConcentration-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_runoffDetails_timeOfConcentration_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:velocityCalculation.colebrookWhite-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_velocityCalculation_colebrookWhite_1_0_0_infoObj));

        global_typeid2ClassType_dict.Add("autodesk.aec.water:velocityCalculation.manningsRoughness-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_water_velocityCalculation_manningsRoughness_1_0_0_infoObj));

        // A new type id needs a line here and, if its base type is not yet listed, a matching
        // global_types entry, or the converter never sees it.
        global_typeid2ClassType_dict.Add("autodesk.aec:property.guid-1.0.0", typeof(Autodesk.Civil.IDDA.Data.AnalysisModel.Autodesk_aec_property_guid_1_0_0_infoObj));
    }
}
/// <summary>
/// Replaces Json.NET's default handling for the listed base types in both directions.
/// </summary>
public class InfoObj_base_Converter : JsonConverter
{
    public override bool CanConvert(Type objectType) 
    {
        // Initializes on demand because Json.NET may ask CanConvert before anything else has
        // touched Globals.
        Globals.Initialize_globals();
        // HashSet lookup is by exact Type; a declared type of object or of a concrete class
        // returns false.
        return Globals.global_types.Contains(objectType);
    }
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        // Converters set by attribute reach ReadJson without CanConvert being asked, so the tables
        // are filled here too.
        Globals.Initialize_globals();
        // A null member is read as null.
        if (reader.TokenType == JsonToken.Null) return null;
        // Loading the whole object lets "$typeid" be found wherever it sits among the properties;
        // a token that is not an object makes this throw.
        var item = JObject.Load(reader);
        Type type = null;
        // An absent or null "$typeid" is looked up as an empty id, so it reaches "Unknown type".
        if (Globals.global_typeid2ClassType_dict.TryGetValue(item["$typeid"]?.Value<string>() ?? string.Empty, out type) == true)
        {
            // Passing the same serializer keeps its settings and converters for nested members;
            // for example "$typeid" "autodesk.aec.water:outlet.weir-1.0.0" yields an
            // Autodesk_aec_water_outlet_weir_1_0_0_infoObj.
            return item.ToObject(type, serializer);
        }
        // This is a plain Exception, not a Json.NET one, so callers that catch only JsonException
        // do not catch it.
        throw new Exception("Unknown type");
    }
    /// <summary>
    /// Output carries each property under its JSON name, so the type id goes out as "$typeid" and
    /// what this writes is read back by ReadJson.
    /// </summary>
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) 
    {
        // JObject.Add throws on a second property with the same name, such as two properties given
        // one JsonProperty name.
        var item = new JObject();
        // The runtime type is used, so a value declared as a base type writes the properties of
        // its concrete class.
        var typeInfo = value.GetType();
        // GetProperties with no flags returns public static and instance properties; attributes
        // such as JsonIgnore are not consulted, so every readable one is written, and nulls go out
        // even where the serializer is set to ignore them.
        foreach (var prop in typeInfo.GetProperties())
        {
            // A property whose value is null is written as a JSON null; indexers also appear in
            // GetProperties and would fail here.
            if (prop.CanRead) item.Add(prop.GetCustomAttribute<JsonPropertyAttribute>()?.PropertyName ?? prop.Name,
                prop.GetValue(value) is object val ? JToken.FromObject(val, serializer) : JValue.CreateNull());
        }
        // Writes the finished object in one step; serializer settings such as NullValueHandling
        // act only on the values converted inside the loop, not on the object built here.
        item.WriteTo(writer);
    }
}
