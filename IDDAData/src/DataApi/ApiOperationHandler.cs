using System.Collections;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Autodesk.Civil.IDDA.Data.DataApi
{
    /// <summary>
    /// Base of the operations that take no payload; whatever data the request carries is ignored.
    /// </summary>
    public abstract class ApiOperationHandler : IApiOperation
    {
        public abstract ApiResponse HandleRequest();

        public ApiResponse HandleRequest(System.Text.Json.JsonElement dataJson)
        {
            return HandleRequest();
        }
    }

    /// <summary>
    /// Base of the operations that take a payload: the JSON element is deserialized to TPayload
    /// with Newtonsoft (so [JsonProperty(Required = ...)] applies), then its validation attributes
    /// (such as [NotEmpty]) are checked; an invalid payload is answered with InvalidParameter and
    /// the operation is not run.
    /// </summary>
    public abstract class ApiOperationHandler<TPayload> : IApiOperation
    {
        internal static readonly JsonSerializerSettings PayloadSettings = new()
        {
            Converters = { new RainfallManagement.RainfallPayloadConverter() }
        };

        public abstract ApiResponse HandleRequest(TPayload payload);

        public ApiResponse HandleRequest(System.Text.Json.JsonElement dataJson)
        {
            TPayload? payload;
            try
            {
                payload = JsonConvert.DeserializeObject<TPayload>(dataJson.GetRawText(), PayloadSettings);
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException)
            {
                return new ApiResponse(IPCCode.InvalidParameter, "Invalid request payload", e.Message);
            }

            if (payload is null)
            {
                return new ApiResponse(IPCCode.InvalidParameter, "Invalid request payload");
            }

            var errors = Validate(payload);
            if (errors.Count > 0)
            {
                return new ApiResponse(IPCCode.InvalidParameter, "Invalid request payload", errors);
            }

            return HandleRequest(payload);
        }

        /// <summary>
        /// Checks the validation attributes of the payload, or of each item when the payload is a
        /// collection.
        /// </summary>
        private static List<string> Validate(object payload)
        {
            var results = new List<ValidationResult>();
            IEnumerable items = payload is IEnumerable enumerable && payload is not string ? enumerable : new[] { payload };
            foreach (var item in items)
            {
                if (item is null || item is string || item.GetType().IsValueType)
                {
                    continue;
                }
                Validator.TryValidateObject(item, new ValidationContext(item), results, true);
            }
            return results.Select(r => r.ErrorMessage ?? "").ToList();
        }
    }
}
