/*
 * Contract for a check that maps ConfigFolderData to true or false.
 */
namespace WelreZa.Configuration
{
    public interface IConfigFolderFilter
    {
        bool Filte(ConfigFolderData data);
    }
}
