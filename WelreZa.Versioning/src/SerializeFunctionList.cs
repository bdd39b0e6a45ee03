/*
 * Names the step registry of JObject-to-JObject functions used by SerializeVersionConvertorBase.
 */
using Newtonsoft.Json.Linq;

namespace WelreZa.Versioning
{
    public class SerializeFunctionList : Versionable<ConvertAction>
    {
    }
}
