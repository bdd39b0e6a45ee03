/*
 * Version convertor for the user class that registers no conversion functions.
 */
using WelreZa.Versioning;

namespace WelreZa.Configuration
{
	/// <summary>
	/// 用户类序列化版本转换器
	/// </summary>
	public sealed class UserVersionConvertor : SerializeVersionConvertorBase
	{
		protected override void BuildFunctionList(SerializeFunctionList funcList)
		{	   
		}
	}
}
