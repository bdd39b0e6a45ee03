/*
 * Tracks the folders recorded for one comic alongside the one currently in use, and reports which
 * recorded folders differ from it.
 */
using System.Collections.Generic;
using System.Linq;

namespace WelreZa.Configuration.Property
{
    /// <summary>
    /// folder info for specific comic site and comic id
    /// </summary>
    internal sealed class ComicFolderInfo
    {
        public List<string> Folders { get; private set; }

        public string CurrentFolder { get; set; }

        public IEnumerable<string> RedundancyFolders
        {
            get
            {
                // With no current folder set this yields nothing, even though IsRedundancy can
                // still report true for the same state.
                if (!string.IsNullOrEmpty(CurrentFolder))
                {
                    foreach (var folder in Folders.Where(lastFolder => !lastFolder.Equals(CurrentFolder)))
                    {
                        yield return folder;
                    }
                }
            }
        }

        public bool IsRedundancy
        {
            get
            {
                // Example: Folders {"a","b"} with CurrentFolder "a" gives true because "b"
                // differs; {"a"} with "a" gives false; an empty list always gives false.
                if (Folders.Count == 0)
                {
                    return false;
                }
                else if (Folders.Count == 1)
                {
                    return !Folders[0].Equals(CurrentFolder);
                }
                else
                {
                    return Folders.Any(lastFolder => !lastFolder.Equals(CurrentFolder));
                }
            }
        }

        public ComicFolderInfo()
        {
            Folders = new List<string>(2);
        }

        public void AddFolder(string folder)
        {
            // Duplicates are not filtered, so the same path can appear more than once.
            Folders.Add(folder);
        }
    }
}
