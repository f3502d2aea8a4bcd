/*
 * Record holding the JSON input that names a temporal pattern to remove, together with rainfall
 * IDs and per-rainfall events; Newtonsoft.Json rejects the payload if temporalPatternId is missing
 * or null.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement;

/// <summary>
/// The two lists use Required.Default, so they may be left out of the JSON.
/// </summary>
[SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Model classes should match the schema serialization.")]
internal record RemoveTemporalPatternWithEventsInput(
    [property: JsonProperty(Required = Required.Always), NotEmpty] string temporalPatternId,
    [property: JsonProperty(Required = Required.Default), NotEmpty] IEnumerable<string> rainfallIds,
    [property: JsonProperty(Required = Required.Default), NotEmpty] IEnumerable<RainfallWithEventsToRemove> rainfallWithEvents);
