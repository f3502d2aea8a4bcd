/*
 * Record holding the JSON input for updating temporal patterns; Newtonsoft.Json rejects the
 * payload if its single TemporalPatterns list is missing or null.
 */
using System.Diagnostics.CodeAnalysis;
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Newtonsoft.Json;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement;

[SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Model classes should match the schema serialization.")]
internal record UpdateTemporalPatternsOperationInput(
    [property: JsonProperty(Required = Required.Always), NotEmpty] List<TemporalPattern> TemporalPatterns);
