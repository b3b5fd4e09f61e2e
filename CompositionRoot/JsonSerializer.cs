/*
 * Serializes any object to a JSON string with Newtonsoft.Json default settings, for
 * IJsonSerializer.
 */
using Domain.Contracts.Legacy;
using Newtonsoft.Json;

namespace CompositionRoot
{
      public class JsonSerializer : IJsonSerializer
      {
            public string Serialize(object value) => JsonConvert.SerializeObject(value);
      }
}
