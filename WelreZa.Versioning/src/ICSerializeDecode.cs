using Newtonsoft.Json.Linq;

namespace WelreZa.Configuration.Serialize
{
    /// <summary>
    /// Decoding of an already read JSON token; WelreZa.Versioning.Serializer implements it.
    /// </summary>
    public interface ICSerializeDecode
    {
        T DecodeFromJToken<T>(JToken jtoken);
    }
}
