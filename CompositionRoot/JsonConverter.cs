/*
 * Deserializes a JSON string into T with Newtonsoft.Json, behind the IJsonDeserializer contract.
 */
using Domain.Contracts.Legacy;
using Newtonsoft.Json;

namespace CompositionRoot
{
      public class JsonConverter<T> : IJsonDeserializer<T>
      {
            public T Deserialize(string raw) => JsonConvert.DeserializeObject<T>(raw);
      }
}
