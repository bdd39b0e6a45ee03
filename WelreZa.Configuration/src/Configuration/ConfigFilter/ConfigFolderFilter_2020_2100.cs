/*
 * Filte returns false for any ConfigFolderData and ignores its contents.
 */
namespace WelreZa.Configuration.ConfigFilter
{
    public class ConfigFolderFilter_2020_2100 : IConfigFolderFilter
    {
        public bool Filte(ConfigFolderData data)
        {
            //原版配置文件内容全部兼容
            return false;
        }
    }
}
