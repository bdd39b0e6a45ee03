using System;

namespace IxbeVo.UI.Core
{
    public static class DelegateExtension
    {
        /// <summary>The same call as a delegate of another type with the same signature.</summary>
        public static TDelegate ConvertTo<TDelegate>(this Delegate source) where TDelegate : Delegate
        {
            return (TDelegate)Delegate.CreateDelegate(typeof(TDelegate), source, "Invoke");
        }
    }
}
