/*
 * Builds two comic-ID-keyed dictionaries, one of ComicProperty and one of WelreZaloadProperty,
 * from three JSON sources: the "ComicProperties" array in the global property token, the "*.cp"
 * files in the comic property folder, and the first "*.cp" file in each comic subfolder. Load runs
 * fixed stages: gather raw tokens, let version link actors migrate the tokens, decode them into
 * objects, run property-level link actors, hand the dictionaries out, then clear the working
 * state. The two constructor delegates turn hash keys into comic IDs and comic IDs into comics; an
 * entry whose comic cannot be found is dropped. Every kept property is saved again with a
 * recomputed file name, so loading also rewrites files on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WelreZa.Configuration.Enum;
using WelreZa.Core;
using WelreZa.Core.Extension;
using WelreZa.Core.Model;
using IxbeVo.IO;
using Newtonsoft.Json.Linq;

namespace WelreZa.Configuration.Property
{
    /// <summary>
    /// 漫画Property载入器
    /// </summary>
    sealed class ComicPropertyLoader
    {
        /// <summary>
        /// One search pattern serves both the property folder and each comic subfolder.
        /// </summary>
        private const string ComicPropertyFileFuzzyExt = "*.cp";
        /// <summary>
        /// Sign passed to PropertiesManager for ComicProperty files, always with the flag false.
        /// </summary>
        const string COMICGLOBALSIGN = "c4mcgp";
        /// <summary>
        /// Sign passed to PropertiesManager for download property files, always with the flag true.
        /// </summary>
        const string COMICSIGN = "c4mcp";

        /// <summary>
        /// Used while collecting download tokens and handed to the token link actor.
        /// </summary>
        private Func<ComicPropertyHashKey, int> GetComicIDByHashCode { get; set; }
        /// <summary>
        /// A null result is treated as a missing comic, and that property is skipped.
        /// </summary>
        private Func<int, Comic> GetComicByID { get; set; }

        /// <summary>
        /// 为了做数据兼容，从GlobalProperty中读取的JToken，list序列，包含读取自GlobalProperty中的所有漫画Properties
        /// </summary>
        private List<JToken> comicPropertyJTokensInGP;

        /// <summary>
        /// 从每个Property中的JToken，list序列，包含读取自文件中的所有漫画Properties
        /// </summary>
        private List<JToken> comicPropertyJTokens;

        /// <summary>
        /// 从每个Property中的JToken，list序列，包含读取自文件中的所有漫画Download Properties
        /// </summary>
        private List<JToken> welreZaloadPropertyJTokens;

        /// <summary>
        /// Comic ID to the folders in which a download property for that comic was found. It is
        /// filled while tokens are collected and read when download properties are decoded.
        /// </summary>
        private Dictionary<int, ComicFolderInfo> welreZaloadPropertyFolderDict;

        /// <summary>
        /// The result dictionaries are created anew in BeginLoad and handed to the caller; EndLoad
        /// only drops the loader's references to them.
        /// </summary>
        private Dictionary<int, ComicProperty> comicProperties;

        private Dictionary<int, WelreZaloadProperty> welreZaloadProperties;

        /// <summary>
        /// Both delegates are called during Load, so they must be usable by then.
        /// </summary>
        public ComicPropertyLoader(Func<ComicPropertyHashKey, int> getComicIDByHashCode, Func<int, Comic> getComicByID)
        {
            this.GetComicIDByHashCode = getComicIDByHashCode;
            this.GetComicByID = getComicByID;
        }

        /// <summary>
        /// Order matters. The dictionaries and token lists must exist before linking, tokens are
        /// migrated before they are decoded, property linking works on the decoded objects, and
        /// AssignProperties must run before EndLoad nulls the fields. Because BeginLoad reallocates
        /// everything, Load can be called again.
        /// </summary>
        public void Load(out Dictionary<int, ComicProperty> prop, out Dictionary<int, WelreZaloadProperty> downloadProp)
        {
            BeginLoad();
            LinkJTokens();
            LoadProperties();
            LinkProperties();
            AssignProperties(out prop, out downloadProp);
            EndLoad();
        }

        /// <summary>
        /// The property is written to its FileName, which the load passes set from the comic.
        /// </summary>
        public static void SaveComicProperty(ComicProperty prop)
        {
            PropertiesManager.SaveProperty(prop, prop.FileName, COMICGLOBALSIGN, false);
        }

        public static void SaveWelreZaloadProperty(WelreZaloadProperty prop)
        {
            PropertiesManager.SaveProperty(prop, prop.FileName, COMICSIGN, true);
        }

        /// <summary>
        /// Returns null when the file does not exist; otherwise it returns whatever
        /// PropertiesManager yields.
        /// </summary>
        public static ComicProperty LoadComicPropertyFromFile(string file)
        { 
            if(File.Exists(file))
                return PropertiesManager.LoadProperty<ComicProperty>(file, COMICGLOBALSIGN, false);

            return null;
        }

        public static WelreZaloadProperty LoadWelreZaloadProperty(string file)
        {
            if (File.Exists(file))
                return PropertiesManager.LoadProperty<WelreZaloadProperty>(file, COMICSIGN, true);

            return null;
        }


        /// <summary>
        /// The folder dictionary must be allocated before LoadWelreZalaodPropertyJTokenList runs,
        /// because that method writes into it.
        /// </summary>
        private void BeginLoad()
        {
            comicProperties = new Dictionary<int, ComicProperty>();
            welreZaloadProperties = new Dictionary<int, WelreZaloadProperty>();
            welreZaloadPropertyFolderDict = new Dictionary<int, ComicFolderInfo>();

            this.comicPropertyJTokensInGP = GetComicPropertyJTokenListInGP();
            this.comicPropertyJTokens = LoadComicPropertyJTokenList();
            this.welreZaloadPropertyJTokens = LoadWelreZalaodPropertyJTokenList(GetComicIDByHashCode);
        }

        /// <summary>
        /// The result dictionaries are nulled, not cleared, because the caller now holds the same
        /// instances; clearing them would empty the caller's data.
        /// </summary>
        private void EndLoad()
        {
            comicProperties = null;
            welreZaloadProperties = null;

            this.comicPropertyJTokensInGP.Clear();
            this.comicPropertyJTokens.Clear();
            this.welreZaloadPropertyJTokens.Clear();
            this.welreZaloadPropertyFolderDict.Clear();
        }

        /// <summary>
        /// Hands out the same instances, not copies.
        /// </summary>
        private void AssignProperties(out Dictionary<int, ComicProperty> prop, out Dictionary<int, WelreZaloadProperty> downloadProp)
        {
            prop = comicProperties;
            downloadProp = welreZaloadProperties;
        }

        /// <summary>
        /// The token lists go in by ref, so the linker may replace them; it gets both the create
        /// version and the current version to decide what to migrate.
        /// </summary>
        private void LinkJTokens()
        {
            var link = new ComicPropertyJTokenLinker();
            link.AddLinkActor(new ComicPropertyJTokenLinkActor_2010_2020(GetComicIDByHashCode));

            link.Link(ref comicPropertyJTokensInGP, ref comicPropertyJTokens, ref welreZaloadPropertyJTokens, Config.CreateVersion, Config.Version);
        }

        /// <summary>
        /// Runs after decoding, on the same dictionaries that are later handed out.
        /// </summary>
        private void LinkProperties()
        {
            var link = new ComicPropertyLinker();
            link.AddLinkActor(new ComicPropertyLinkActor_2100_2200());

            link.Link(ref comicProperties, ref welreZaloadProperties, Config.CreateVersion, Config.Version);
        }

        private void LoadProperties()
        {
            LoadComicProperties();
            LoadWelreZaloadProperties();
        }

        /// <summary>
        /// The folder pass runs after the global pass, and the indexer overwrites. So if comic 12
        /// appears in both sources, the folder copy is the one kept.
        /// </summary>
        private void LoadComicProperties()
        {
            #region Loading from 旧的全局Property

            foreach (var jtoken in comicPropertyJTokensInGP)
            {
                // Global entries that carry SiteHash are ignored here.
                if (jtoken["SiteHash"] == null)
                {
                    var property = this.LoadComicProperty(jtoken);

                    if (property != null)
                    {
                        var comic = GetComicByID(property.ComicID);

                        if (comic != null)
                        {
                            int comicId = property.ComicID;
                            // FileName is recomputed from the comic, so the save below writes to
                            // that comic's property file.
                            property.FileName = ComicExtension4Config.GetPropertyFileName(comic);
                            comicProperties[comicId] = property;
                        }
                    }
                }
            }
            #endregion

            #region Loading from 漫画文件夹中的Property

            foreach (var jtoken in comicPropertyJTokens)
            {
                var property = LoadComicProperty(jtoken);

                if (property != null)
                {
                    var comic = GetComicByID(property.ComicID);

                    if (comic != null)
                    {
                        int comicId = property.ComicID;

                        //出于保险起见，依旧设置好合法的FileName
                        property.FileName = ComicExtension4Config.GetPropertyFileName(comic);
                        comicProperties[comicId] = property;
                    }
                }
            }
            #endregion

            //遍历保存ComicProperty
            foreach (var pair in comicProperties)
                SaveComicProperty(pair.Value);
        }

        /// <summary>
        /// 读取漫画内容属性
        /// </summary>
        private void LoadWelreZaloadProperties()
        {
            // Only tokens without SiteHash are decoded. A token that still has SiteHash after the
            // link actors run is not turned into a property.
            foreach (var jtoken in welreZaloadPropertyJTokens)
            {
                var sitehash = jtoken["SiteHash"];
                
                if (sitehash == null)
                {
                    var property = LoadWelreZaloadProperty(jtoken);

                    if (property != null)
                    {
                        var comic = GetComicByID(property.ComicID);

                        if (comic != null)
                        {
                            // The folder where this comic's downloads are expected to live.
                            string folder = ComicExtension4Config.GetPath(comic);

                            // info stays null when no folder was recorded for this ID.
                            // CurrentFolder is set before IsRedundancy is read below.
                            if (welreZaloadPropertyFolderDict.TryGetValue(property.ComicID, out ComicFolderInfo info))
                            {
                                info.CurrentFolder = folder;
                            }

                            //判断是否属于冗余对象，比如现在是episodes的文件夹，然后发现还有一个pages的文件夹
                            bool redundancy = info?.IsRedundancy ?? false;

                            //如果用户删掉了文件夹，就代表漫画已经不存在了
                            if (Directory.Exists(folder) || redundancy)
                            {
                                // The comic is kept if its expected folder exists, or if the
                                // recorded folder info reports redundancy even though that folder
                                // is absent.
                                int comicId = property.ComicID;

                                //出于保险起见，依旧设置好合法的FileName
                                property.FileName = ComicExtension4Config.GerDownloadPropertyFileName(comic);

                                // If several tokens resolve to the same comic ID, the last one
                                // processed wins.
                                welreZaloadProperties[comicId] = property;
                            }
                        }
                    }
                }
            }

            //遍历保存WelreZaloadProperty
            foreach (var pair in welreZaloadProperties)
                SaveWelreZaloadProperty(pair.Value);
        }

        /// <summary>
        /// A null result is skipped by the caller.
        /// </summary>
        private ComicProperty LoadComicProperty(JToken jtoken)
        {
            return PropertiesManager.Serializer.DecodeFromJToken<ComicProperty>(jtoken);
        }

        private WelreZaloadProperty LoadWelreZaloadProperty(JToken jtoken)
        {
            return PropertiesManager.Serializer.DecodeFromJToken<WelreZaloadProperty>(jtoken);
        }

        /// <summary>
        /// 加载漫画属性
        /// </summary>
        private List<JToken> GetComicPropertyJTokenListInGP()
        {
            // Returns an empty list when the global token is missing, has no values, or lacks a
            // non-empty "ComicProperties" entry, so the loops need no null checks.
            if (PropertiesManager.Instance.GlobalPropertiesJToken != null && PropertiesManager.Instance.GlobalPropertiesJToken.HasValues)
            {
                var comicProperties = PropertiesManager.Instance.GlobalPropertiesJToken["ComicProperties"];

                if (comicProperties != null && comicProperties.HasValues)
                    return comicProperties.ToList();
            }

            return new List<JToken>();
        }

        /// <summary>
        /// Reads every "*.cp" file in the property folder and drops any file for which LoadJToken
        /// returns null.
        /// </summary>
        private List<JToken> LoadComicPropertyJTokenList()
        {
            var fileDatas = DirectoryEx.EnumerateFiles(Config.ComicPropertyFolder, ComicPropertyFileFuzzyExt);

            return fileDatas.Select(file =>
                    PropertiesManager.LoadJToken(file.Path, COMICGLOBALSIGN, false)).Where(
                        o => o != null).ToList();
        }

        /// <summary>
        /// Scans only the direct subfolders of the comics folder and reads only the first "*.cp"
        /// file in each. The comic ID comes from SiteHash plus ComicHash through GetComicID, or
        /// else from a ComicID field, or else stays -1.
        /// </summary>
        private List<JToken> LoadWelreZalaodPropertyJTokenList(Func<ComicPropertyHashKey, int> GetComicID)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(Config.ComicsFolder);
            var comicDirectoryInfos = directoryInfo.GetDirectories();

            List<JToken> welreZaloadPropertyJTokens = new List<JToken>();

            foreach (var comicDirectoryInfo in comicDirectoryInfos)
            {
                var fileData = DirectoryEx.EnumerateFiles(comicDirectoryInfo.FullName, ComicPropertyFileFuzzyExt).FirstOrDefault();

                if (fileData != null)
                {
                    var token = PropertiesManager.LoadJToken(fileData.Path, COMICSIGN, true);

                    if (token != null)
                    {
                        var siteHash = token["SiteHash"];
                        int comicId = -1;

                        if (siteHash != null)
                        {
                            var comicHash = token["ComicHash"];

                            ComicPropertyHashKey key = new ComicPropertyHashKey(siteHash.Value<int>(), comicHash.Value<int>());
                            comicId = GetComicID(key);
                        }
                        else
                        {
                            //1.3.x版本中，ComicID是直接写入的
                            var comicIdToken = token["ComicID"];

                            if (comicIdToken != null)
                            {
                                comicId = comicIdToken.Value<int>();
                            }
                        }

                        // A non-positive ID, such as -1 when neither field exists, records no
                        // folder, but the token is still kept below.
                        if (comicId > 0)
                        {
                            // When the same comic ID is found in two subfolders, both folders go
                            // into one ComicFolderInfo.
                            if (welreZaloadPropertyFolderDict.ContainsKey(comicId))
                                welreZaloadPropertyFolderDict[comicId].AddFolder(Path.GetDirectoryName(fileData.Path));
                            else
                            {
                                var info = new ComicFolderInfo();
                                info.AddFolder(Path.GetDirectoryName(fileData.Path));

                                welreZaloadPropertyFolderDict[comicId] = info;
                            }
                        }

                        welreZaloadPropertyJTokens.Add(token);
                    }
                }
            }

            return welreZaloadPropertyJTokens;
        }
    }
}
