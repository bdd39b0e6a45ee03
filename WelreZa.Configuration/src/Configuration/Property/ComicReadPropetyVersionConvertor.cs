/*
 * Declares a version convertor for comic read properties whose BuildFunctionList adds nothing.
 */
using WelreZa.Versioning;

namespace WelreZa.Configuration.Property
{
    public sealed class ComicReadPropetyVersionConvertor : SerializeVersionConvertorBase
    {
        protected override void BuildFunctionList(SerializeFunctionList funcList)
        {

        }
    }
}
