/*
 * Base for JSON convertors whose subclasses register step functions between versions. Each Convert
 * call builds a fresh list and passes the object through the chain that GetList picks from from to
 * to, with each step receiving the previous step's output.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreZa.Versioning
{
    public abstract class SerializeVersionConvertorBase : IVersionConvertor
    {
        protected abstract void BuildFunctionList(SerializeFunctionList funcList);

        public JObject Convert(JObject obj, Version from, Version to)
        {
            if (obj == null) return null;
            SerializeFunctionList funcList = new SerializeFunctionList();
            BuildFunctionList(funcList);
            IEnumerable<ConvertAction> funcs = funcList.GetList(from, to);
            foreach (ConvertAction func in funcs)
            {
                obj = func(obj);
            };
            return obj;
        }


    }
}
