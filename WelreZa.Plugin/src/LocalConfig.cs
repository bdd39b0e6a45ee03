using System;

namespace WelreZa.Plugin
{
    public static class LocalConfig
    {




        /// <summary>
        /// 插件所支持的WELREZA.CORE版本
        /// </summary>
        public static Version CoreVersion
        {
            get
            {
                // Read on each get from whichever assembly defining Comic is loaded at run time,
                // so it reflects the deployed Core build rather than a value fixed at compile
                // time.
                return typeof(WelreZa.Core.Model.Comic).Assembly.GetName().Version;
            }
        }
        /// <summary>
        /// 插件所支持的CLR版本
        /// </summary>
        public static Version RuntimeVersion
        {
            get
            {
                // Reports the common language runtime version of the current process.
                return Environment.Version;
            }
        }




    }

}
