/*
 * Version converter for episode properties that adds nothing to the function list it is given.
 */
using WelreZa.Versioning;


namespace WelreZa.Configuration.Property
{
    public sealed class EpisodePropertyVersionConvertor : SerializeVersionConvertorBase
	{
        protected override void BuildFunctionList(SerializeFunctionList funcList)
        {
        }
    }
}
