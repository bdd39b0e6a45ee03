/*
 * Declares a sealed comic offline data version convertor whose BuildFunctionList override adds
 * nothing to the given list.
 */
using System.Windows.Forms;
using WelreZa.Versioning;
using Newtonsoft.Json.Linq;

namespace WelreZa.Configuration.Property
{
    public sealed class ComicOfflineDataVersionConvertor : SerializeVersionConvertorBase
    {
        protected override void BuildFunctionList(SerializeFunctionList funcList)
        {
        }
    }
}
