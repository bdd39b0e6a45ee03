/*
 * Declares the serialization version convertors for the configuration and for LastEpisodeInfo.
 * Both override BuildFunctionList with an empty body, so neither adds any conversion step to
 * funcList.
 */
using WelreZa.Versioning;

namespace WelreZa.Configuration
{
    #region VersionConvert

    public sealed class ConfigVersionConvertor : SerializeVersionConvertorBase
    {
        #region Protected Method

        protected override void BuildFunctionList(SerializeFunctionList funcList)
        {
        }

        #endregion

        #region Constructor

        public ConfigVersionConvertor()
        {
        }

        #endregion

    }
    #endregion

}

namespace WelreZa.Configuration.Property
{

    #region VersionConvert
    public sealed class LastEpisodeInfoVersionConvertor : SerializeVersionConvertorBase
    {
        #region Protected Method

        /// <summary>
        /// LastEpisodeInfo's ClassVersion attribute names this type. With nothing added here,
        /// stored data goes through no conversion steps.
        /// </summary>
        protected override void BuildFunctionList(SerializeFunctionList funcList)
        {
        }

        #endregion

        #region Constructor

        public LastEpisodeInfoVersionConvertor()
        {
        }

        #endregion

    }
    #endregion
}
