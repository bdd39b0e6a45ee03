/*
 * Properties version convertor whose BuildFunctionList adds no functions to the list.
 */
namespace WelreZa.Configuration.Property
{
    using WelreZa.Versioning;

    public sealed class PropertiesVersionConvertor : SerializeVersionConvertorBase
    {
        protected override void BuildFunctionList(SerializeFunctionList funcList)
        {

        }
    }
}
