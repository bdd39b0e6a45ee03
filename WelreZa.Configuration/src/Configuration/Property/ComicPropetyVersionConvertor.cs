/*
 * Version convertor for comic property data whose BuildFunctionList adds no functions to the list
 * it receives.
 */
using WelreZa.Utilities;
using WelreZa.Versioning;

namespace WelreZa.Configuration.Property
{
    public sealed class ComicPropetyVersionConvertor : SerializeVersionConvertorBase
    {
        protected override void BuildFunctionList(SerializeFunctionList funcList)
        {
            
        }
    }
}
