/*
 * Holds, for each kind of drawing object, a table from a key to a pair of property names, and
 * copies values between objects by reflection using those pairs. A caller looks up a mapping by
 * key. SetPropertyFromProperty then reads the named property of the drawing object, and
 * SetPropertyFromValue writes it into the named model property, converting the value's type when
 * needed. Both names are resolved only at call time, so a name that does not match surfaces then,
 * as MissingMemberException.
 */
using System.Reflection;

namespace Autodesk.Civil.IDDA.Data.Utils
{
    /// <summary>
    /// Pairs the name of a property on a drawing object with the name of the model property it is
    /// copied into.
    /// </summary>
    public class PropertyNameMapping
    {
        public string c3dPropertyName { get; }
        public string modelPropertyName { get; }

        public PropertyNameMapping(string c3dPropertyName, string modelPropertyName)
        {
            this.c3dPropertyName = c3dPropertyName;
            this.modelPropertyName = modelPropertyName;
        }
    }

    /// <summary>
    /// Copies values between drawing objects and analysis-model objects by property name.
    /// </summary>
    public static class PropertyNames
    {
        /// <summary>
        /// A key need not equal its model name: startInvertElevation writes usil, and length reads
        /// Length2D. innerDiameter and innerWidth both read InnerDiameterOrWidth into different
        /// model properties. innerHeight and height both write the model's height, so when both are
        /// applied the later value wins.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, PropertyNameMapping> connectionPropertyNames = Maps(
            ("name", "Name", "name"),
            ("startStructure", "StartStructureId", "startStructure"),
            ("endStructure", "EndStructureId", "endStructure"),
            ("entryLoss", "EntryLoss", "entryLoss"),
            ("exitLoss", "ExitLoss", "exitLoss"),
            ("averageLoss", "AverageLoss", "averageLoss"),
            ("startInvertElevation", "StartInvertElevation", "usil"),
            ("endInvertElevation", "EndInvertElevation", "dsil"),
            ("innerDiameter", "InnerDiameterOrWidth", "diameter"),
            ("innerWidth", "InnerDiameterOrWidth", "width"),
            ("innerHeight", "InnerHeight", "height"),
            ("sideSlope", "SideSlope", "sideSlope"),
            ("closed", "Closed", "closed"),
            ("height", "Height", "height"),
            ("points", "SectionPoints", "points"),
            ("length", "Length2D", "length"),
            ("manningCoefficient", "ManningCoefficient", "coefficient"));

        public static readonly IReadOnlyDictionary<string, PropertyNameMapping> inflowPropertyNames = Maps(
            ("name", "Name", "name"),
            ("area", "Area", "area"),
            ("destinationGUID", "ReferencePipeNetworkStructureId", "destinationGUID"),
            ("cv", "RunoffCoefficient", "cv"),
            ("timeOfConcentration", "TimeOfConcentration", "timeOfConcentration"));

        public static readonly IReadOnlyDictionary<string, PropertyNameMapping> inletPropertyNames = Maps(
            ("name", "Name", "name"));

        public static readonly IReadOnlyDictionary<string, PropertyNameMapping> outletPropertyNames = Maps(
            ("name", "Name", "name"),
            ("connectedItemGUID", "ConnectedObjectId", "connectedItemGUID"),
            ("width", "Width", "width"),
            ("diameter", "Diameter", "diameter"),
            ("coefficientOfDischarge", "DischargeCoefficient", "coefficientOfDischarge"));

        /// <summary>
        /// The weir and orifice tables are identical: both copy InvertElevation into invertLevel.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, PropertyNameMapping> weirPropertyNames = Maps(
            ("invertLevel", "InvertElevation", "invertLevel"));

        public static readonly IReadOnlyDictionary<string, PropertyNameMapping> orificePropertyNames = Maps(
            ("invertLevel", "InvertElevation", "invertLevel"));

        public static readonly IReadOnlyDictionary<string, PropertyNameMapping> swcPropertyNames = Maps(
            ("name", "Name", "name"),
            ("exceedanceLevel", "ExceedanceLevel", "exceedanceLevel"),
            ("baseLevel", "BaseLevel", "baseLevel"),
            ("depthAboveBase", "DepthAboveBase", "depthAboveBase"),
            ("sideInfiltrationRate", "SideInfiltrationRate", "sideInfiltrationRate"),
            ("safetyFactorInfil", "SafetyFactor", "safetyFactorInfil"));

        public static readonly IReadOnlyDictionary<string, PropertyNameMapping> pondPropertyNames = Maps(
            ("depth", "Depth", "depth"),
            ("area", "Area", "area"),
            ("volume", "Volume", "volume"),
            ("length", "Length", "length"),
            ("freeboard", "Freeboard", "freeboard"),
            ("baseInfiltrationRate", "BaseInfiltrationRate", "baseInfiltrationRate"),
            ("roughness", "Roughness", "roughness"),
            ("porosity", "Porosity", "porosity"),
            ("initialDepth", "InitialDepth", "initialDepth"));

        /// <summary>
        /// Each tuple is key, drawing name, model name. ToDictionary throws ArgumentException on a
        /// repeated key. Because this runs in static field initialisers, that failure shows up as a
        /// TypeInitializationException on the first use of PropertyNames.
        /// </summary>
        private static IReadOnlyDictionary<string, PropertyNameMapping> Maps(params (string key, string c3dName, string modelName)[] entries)
        {
            return entries.ToDictionary(e => e.key, e => new PropertyNameMapping(e.c3dName, e.modelName));
        }

        /// <summary>
        /// The value of the public property propertyName of source; throws MissingMemberException
        /// if source has no such property.
        /// </summary>
        public static object GetPropValue(object source, string propertyName)
        {
            // GetProperty(string) finds only public instance or static properties, matched by
            // exact case. A null source fails at GetType with a NullReferenceException.
            PropertyInfo property = source.GetType().GetProperty(propertyName)
                ?? throw new MissingMemberException(source.GetType().Name, propertyName);
            return property.GetValue(source);
        }

        /// <summary>
        /// Copies the drawing object's property named by the mapping into the model property it
        /// names.
        /// </summary>
        public static void SetPropertyFromProperty(object target, PropertyNameMapping map, object source)
        {
            SetPropertyFromValue(target, map, GetPropValue(source, map.c3dPropertyName));
        }

        /// <summary>
        /// Sets the model property named by the mapping, converting numbers to the property's
        /// type (an int 0 into a double, say).
        /// </summary>
        public static void SetPropertyFromValue(object target, PropertyNameMapping map, object value)
        {
            PropertyInfo property = target.GetType().GetProperty(map.modelPropertyName)
                ?? throw new MissingMemberException(target.GetType().Name, map.modelPropertyName);
            // Unwraps Nullable<T>, so a double? property is treated as double for the conversion
            // test; any other type is used as is.
            Type propertyType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            // Conversion runs only when the value has the wrong type and implements IConvertible.
            // For example, an int 0 into a double property becomes 0.0 through Convert.ChangeType,
            // and the string "1.5" becomes 1.5. A value of the wrong type that is not IConvertible
            // reaches SetValue unchanged and makes it throw ArgumentException.
            if (value != null && !propertyType.IsInstanceOfType(value) && value is IConvertible)
            {
                // InvariantCulture keeps string parsing independent of the machine's locale, so
                // "1.5" parses as one and a half even where a comma is the decimal separator. Text
                // that cannot be parsed throws FormatException, and a double written into an int
                // property is rounded to the nearest even number, so 2.5 becomes 2.
                value = Convert.ChangeType(value, propertyType, System.Globalization.CultureInfo.InvariantCulture);
            }
            property.SetValue(target, value);
        }
    }
}
