using Autodesk.Civil.IDDA.Data.Result;
using Newtonsoft.Json;
using Xunit;

/// <summary>
/// The analysis status the service returns, read as the analysis run reads it: a failed run whose validation holds a
/// developer error (the payload's fault, not the user's) is told apart from one with user errors only.
/// </summary>
public class AnalysisStatusTests
{
    [Theory]
    [InlineData("{\"error\":{\"type\":\"JSON failed schema\",\"message\":\"The input has no drainage system.\"}}", true)]
    [InlineData("{\"type\":\"Zero Value Missing\"}", true)]
    [InlineData("\"Non-Zero Beginning\"", true)]
    [InlineData("{\"error\":{\"type\":\"Missing Reference\"},\"elementId\":\"c1\"}", false)]
    public void ADeveloperErrorInAnyFormOfErrorEntryIsFound(string entry, bool devError)
    {
        var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, Converters = { new ErrorConverter() } };
        var json = "{\"analysis\":{\"status\":\"FAILED\",\"failure\":\"ValidationError\",\"validationStatus\":{\"analysisCriteria\":{\"errors\":[]}," +
            "\"drainageNetworks\":{\"errors\":[" + entry + "]}}}}";

        var status = JsonConvert.DeserializeObject<AnalysisStatus>(json, settings);

        Assert.Equal(devError, Autodesk.Civil.IDDA.Utils.HasDevError(status.analysis.validationStatus));
    }
}
