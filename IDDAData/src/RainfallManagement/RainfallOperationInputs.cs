/*
 * Request shapes for the rainfall operations, read with Newtonsoft.Json from the page's payload.
 * Each property marked Required.Always must be present and non-null in the JSON, or
 * deserialization throws a JsonSerializationException.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement;

/// <summary>
/// Property names are PascalCase while the page sends camelCase. Newtonsoft falls back to a
/// case-insensitive name match, so rainfallId binds to RainfallId. A list that is present but empty
/// still passes Required.Always.
/// </summary>
[SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Model classes should match the schema serialization.")]
internal record CreateRainfallOperationInput(
    [property: JsonProperty(Required = Required.Always), NotEmpty] string RainfallId,
    [property: JsonProperty(Required = Required.Always)] List<RainfallEventInput> RainfallEvents);

/// <summary>
/// Same fields as CreateRainfallOperationInput but a distinct record type, so the two never compare
/// equal even when they hold the same values.
/// </summary>
[SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Model classes should match the schema serialization.")]
internal record UpdateRainfallEventOperationInput(
    [property: JsonProperty(Required = Required.Always), NotEmpty] string RainfallId,
    [property: JsonProperty(Required = Required.Always)] List<RainfallEventInput> RainfallEvents);

/// <summary>
/// Parameter order, EventId then RainfallId, matters only to code that constructs the record; the
/// order of properties in the JSON does not matter.
/// </summary>
[SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Model classes should match the schema serialization.")]
internal record GetRainfallEventOperationInput(
    [property: JsonProperty(Required = Required.Always), NotEmpty] string EventId,
    [property: JsonProperty(Required = Required.Always), NotEmpty] string RainfallId);

[SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Model classes should match the schema serialization.")]
internal record RemoveRainfallEventsOperationInput(
    [property: JsonProperty(Required = Required.Always), NotEmpty] string RainfallId,
    [property: JsonProperty(Required = Required.Always)] List<string> RainfallEventsIds);

/// <summary>
/// Ids to remove and sets to write: an upserted set whose id exists is updated, otherwise created.
/// </summary>
[SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Model classes should match the schema serialization.")]
internal record BatchWriteRainfallSetsOperationInput(
    [property: JsonProperty(Required = Required.Always)] IEnumerable<string> Remove,
    [property: JsonProperty(Required = Required.Always)] IEnumerable<RainfallSetInput> Upsert);
