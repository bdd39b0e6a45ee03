/*
 * Checks a Thrift update service for newer updater, main-program and site-pack versions, and
 * fetches and installs the files it lists. LocalInfo carries the caller's directories, process
 * IDs, server address and current versions. Its constructor also fills the static Config, which
 * FileUpdateItem later reads to place files. UpdateClient opens one socket per query, sends a
 * VersionHash built from LocalInfo, and condenses the reply into UpdateInfo. QueryUpdateInfo has
 * to succeed before the updater or main-program queries, because they read that result. The Thrift
 * structs serialize themselves field by field and track which fields were set, and a
 * FileUpdateItem wraps one FileUpdateResultItem so that Download followed by Install fetches one
 * file and moves it into place under the root directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using WelreZa.Updator.New;


namespace WelreZa.Updator
{

    /// <summary>
    /// 文件更新项。所属更新组的一个更新项
    /// </summary>
    public class FileUpdateItem : IUpdateItem, IReadOnlyUpdateItem
    {
        //查询结果
        FileUpdateResultItem _result;

        /// <summary>
        /// Client for the download in progress; Download replaces it and Cancel disposes it, so
        /// both methods act on whatever instance this holds at that moment. It stays referenced
        /// after disposal, and WebClient allows Dispose to be called again.
        /// </summary>
        WebClient webclient = null;

        //更新项信息
        UpdateItemInfo _itemInfo;

        /// <summary>
        /// Precomputes the temporary and final paths from the server entry, so Config.TempDirectory
        /// and Config.RootDirectory must already be set, which happens when a LocalInfo is
        /// constructed. Path.Combine rejects a null directory, so building an item before then
        /// throws.
        /// </summary>
        public FileUpdateItem(FileUpdateResultItem result)
        {
            this._result = result;
            // Only the file-name part of FileName is kept for the temporary copy: FileName
            // "lib/a.dll" with TempDirectory "C:\tmp" gives "C:\tmp\a.dll". Two entries that share
            // a file name in different folders therefore map to the same temporary file.
            var tempPath = Path.Combine(Config.TempDirectory, Path.GetFileName(_result.FileName));
            // SavePath and FileName are joined by plain concatenation, not Path.Combine, so
            // SavePath needs its own trailing separator: "plugins\" + "a.dll" gives
            // "plugins\a.dll", while "plugins" + "a.dll" gives "pluginsa.dll". The joined relative
            // path is then checked to stay under the root.
            var savePath = CombineUnderRoot(Config.RootDirectory, _result.SavePath + _result.FileName);
            // UpdateItemInfo receives the bare file name, both computed paths and the download
            // URL; Download and Install read back its SavePath and InstallPath.
            this._itemInfo = new UpdateItemInfo(Path.GetFileName(_result.FileName), tempPath, savePath, _result.Url);
        }

        /// <summary>
        /// 组合路径，并确保结果位于根目录之内
        /// </summary>
        private static string CombineUnderRoot(string root, string relative)
        {
            // Returns the combined path as given, not its full form, but only after the full form
            // is shown to sit under the root. If the relative path is rooted, Path.Combine returns
            // it unchanged, and the prefix check below rejects it unless it already lies under the
            // root.
            var combined = Path.Combine(root ?? string.Empty, relative ?? string.Empty);
            // A null or empty root stands for the current working directory, so in that case the
            // check compares against the process's current directory.
            var rootFull = Path.GetFullPath(string.IsNullOrEmpty(root) ? "." : root);
            // Forcing a trailing separator keeps sibling folders out. With root C:\App the prefix
            // is C:\App\, so C:\AppData\x.dll fails even though it starts with C:\App. A path
            // equal to the root itself also fails, because it lacks the separator.
            var prefix = rootFull.EndsWith(Path.DirectorySeparatorChar.ToString()) ? rootFull : rootFull + Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." segments. With root C:\App, the relative path ..\x.dll
            // resolves to C:\x.dll and is refused, while sub\..\x.dll resolves to C:\App\x.dll and
            // passes.
            var full = Path.GetFullPath(combined);
            // The comparison ignores case, so C:\app\x.dll passes for root C:\App.
            if (!full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                // Thrown from the constructor, so no FileUpdateItem is created for an entry whose
                // path leaves the root.
                throw new InvalidDataException("更新文件路径超出根目录:" + relative);
            }
            return combined;
        }

        /// <summary>
        /// 下载更新包
        /// </summary>
        public void Download()
        {
            //下载包地址
            var uri = new Uri(_result.Url);

            // Disposes a client left over from an earlier call, including one left behind when a
            // previous DownloadFile threw before the Dispose below.
            if (webclient != null)
            {
                webclient.Dispose();
            }
            // DownloadExtension.GetWebClient supplies the client, and it is stored in the field
            // before downloading so that Cancel can reach it.
            webclient = DownloadExtension.GetWebClient();

            //取到地址

            Console.WriteLine("下载地址:" + _result.Url);
            Console.WriteLine("保存路径:" + _itemInfo.SavePath);

            // Blocks until the whole file is written to SavePath; any network or file error
            // propagates to the caller.
            webclient.DownloadFile(_result.Url, _itemInfo.SavePath);

            // Reached only when the download succeeds; the field keeps the disposed instance until
            // the next Download replaces it.
            webclient.Dispose();
        }

        /// <summary>
        /// 取消下载更新包
        /// </summary>
        public void Cancel()
        {
            // Disposes whichever client Download last stored; before any Download the field is
            // null and nothing happens. The field is not cleared, so a second Cancel disposes the
            // same instance again.
            if (webclient != null)
            {
                webclient.Dispose();
            }
        }

        /// <summary>
        /// 安装更新包
        /// </summary>
        public void Install()
        {
            // Expects Download to have completed, since the move source is the file Download wrote
            // to SavePath; if that file is missing, File.Move throws FileNotFoundException.
            Console.WriteLine("安装路径:" + _itemInfo.InstallPath);

            //删除本地旧文件
            if (File.Exists(_itemInfo.InstallPath))
            {
                // File.Move refuses to overwrite an existing destination, so any old file at the
                // install path is removed first.
                File.Delete(_itemInfo.InstallPath);
            }
            //移过去

            File.Move(_itemInfo.SavePath, _itemInfo.InstallPath);
        }

        /// <summary>
        /// Passes through the version string from the server entry unchanged.
        /// </summary>
        public string Version
        {
            get { return _result.Version; }
        }

        /// <summary>
        /// Exposes the UpdateItemInfo built in the constructor, so callers see the paths this item
        /// downloads to and installs into.
        /// </summary>
        public UpdateItemInfo UpdateItemInfo { get { return _itemInfo; } }
    }
}
/// <summary>
/// Thrift struct for one file entry returned by the update service: file name, relative save
/// folder, version and download URL. FileUpdateItem reads these to compute its paths and report its
/// version.
/// </summary>
[Serializable]
public class FileUpdateResultItem : Thrift.Protocol.TBase
{
    private string _FileName;
    private string _SavePath;

    /// <summary>
    /// One flag per field, set by each property setter and checked by Write, so a field counts as
    /// present once it has been assigned, even when it was assigned null.
    /// </summary>
    [Serializable]
    public struct Isset
    {
        public bool FileName;
        public bool SavePath;
        public bool Version;
        public bool Url;
    }
    private string _Version;
    private string _Url;

    /// <summary>
    /// Public, so callers can inspect or clear presence directly; Read sets flags only for fields
    /// that appear in the input with the expected type.
    /// </summary>
    public Isset __isset;
    /// <summary>
    /// Every setter in this struct follows the same pattern: store the value and mark the field
    /// present.
    /// </summary>
    public string FileName
    {
        get
        {
            return _FileName;
        }
        set
        {
            __isset.FileName = true;
            this._FileName = value;
        }
    }

    public string SavePath
    {
        get
        {
            return _SavePath;
        }
        set
        {
            __isset.SavePath = true;
            this._SavePath = value;
        }
    }

    public string Version
    {
        get
        {
            return _Version;
        }
        set
        {
            __isset.Version = true;
            this._Version = value;
        }
    }

    public string Url
    {
        get
        {
            return _Url;
        }
        set
        {
            __isset.Url = true;
            this._Url = value;
        }
    }

    public FileUpdateResultItem()
    {
    }

    /// <summary>
    /// Reads fields in whatever order the stream gives them until the Stop marker, matching on
    /// field ID rather than name. Fields absent from the input keep their current values and
    /// presence flags.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot)
    {
        iprot.ReadStructBegin();
        while (true)
        {
            Thrift.Protocol.TField field = iprot.ReadFieldBegin();
            // The Stop type ends the struct; without this break the loop would go on reading into
            // whatever data follows.
            if (field.Type == Thrift.Protocol.TType.Stop)
            {
                break;
            }
            switch (field.ID)
            {
                case 1:
                    // A known ID with an unexpected wire type is skipped instead of read, so the
                    // field stays unset rather than the read failing.
                    if (field.Type == Thrift.Protocol.TType.String)
                    {
                        FileName = iprot.ReadString();
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                case 2:
                    if (field.Type == Thrift.Protocol.TType.String)
                    {
                        SavePath = iprot.ReadString();
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                case 3:
                    if (field.Type == Thrift.Protocol.TType.String)
                    {
                        Version = iprot.ReadString();
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                case 4:
                    if (field.Type == Thrift.Protocol.TType.String)
                    {
                        Url = iprot.ReadString();
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                // Unknown field IDs are skipped, so a peer that sends extra fields does not break
                // this reader.
                default:
                    Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    break;
            }
            iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
    }

    /// <summary>
    /// Writes only fields that are both flagged present and non-null. Each is tagged with the same
    /// ID that Read expects: 1 FileName, 2 SavePath, 3 Version, 4 Url. Changing an ID on one side
    /// only breaks the exchange.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot)
    {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("FileUpdateResultItem");
        oprot.WriteStructBegin(struc);
        // One TField is reused for every field; each block overwrites its name, type and ID before
        // writing.
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (FileName != null && __isset.FileName)
        {
            field.Name = "FileName";
            field.Type = Thrift.Protocol.TType.String;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(FileName);
            oprot.WriteFieldEnd();
        }
        if (SavePath != null && __isset.SavePath)
        {
            field.Name = "SavePath";
            field.Type = Thrift.Protocol.TType.String;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(SavePath);
            oprot.WriteFieldEnd();
        }
        if (Version != null && __isset.Version)
        {
            field.Name = "Version";
            field.Type = Thrift.Protocol.TType.String;
            field.ID = 3;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(Version);
            oprot.WriteFieldEnd();
        }
        if (Url != null && __isset.Url)
        {
            field.Name = "Url";
            field.Type = Thrift.Protocol.TType.String;
            field.ID = 4;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(Url);
            oprot.WriteFieldEnd();
        }
        // Read's loop waits for this Stop marker, so it must follow the last field.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
    }

    /// <summary>
    /// Builds a debug string with every field, whether present or not; a null value appends
    /// nothing, giving for example FileUpdateResultItem(FileName: a.dll,SavePath: ,Version:
    /// 1.0,Url: ...).
    /// </summary>
    public override string ToString()
    {
        StringBuilder __sb = new StringBuilder("FileUpdateResultItem(");
        __sb.Append("FileName: ");
        __sb.Append(FileName);
        __sb.Append(",SavePath: ");
        __sb.Append(SavePath);
        __sb.Append(",Version: ");
        __sb.Append(Version);
        __sb.Append(",Url: ");
        __sb.Append(Url);
        __sb.Append(")");
        return __sb.ToString();
    }

}
namespace WelreZa.Updator
{
    /// <summary>
    /// 更新信息
    /// </summary>
    public class UpdateInfo
    {
        //是否有新的updator
        public bool HasNewVersionUpdator { get; private set; }
        //是否有新的主程序
        public bool HasNewVersionApplication { get; private set; }
        //是否有新的站点包
        public bool HasNewVersionSitePack { get; private set; }

        /// <summary>
        /// 站点包信息<站点名,是否有更新>
        /// </summary>
        public Dictionary<string, bool> SitePackInfoDic { get; private set; }

        /// <summary>
        /// Copies the updater and main-program flags and folds the site-pack list into a dictionary
        /// keyed by name. result.SitePacks is enumerated directly, so it must be non-null.
        /// </summary>
        public UpdateInfo(LatestResult result)
        {
            HasNewVersionUpdator = result.Updator;
            HasNewVersionApplication = result.Main;

            // Always created, so callers get an empty dictionary rather than null when no site
            // packs are listed.
            SitePackInfoDic = new Dictionary<string, bool>();

            // Starts false, so an empty site-pack list reports no site-pack update.
            HasNewVersionSitePack = false;
            //遍历所有站点包的最新版本查询
            foreach (var item in result.SitePacks)
            {
                // Duplicate names keep the last entry's flag: [("a", true), ("a", false)] leaves
                // "a" mapped to false.
                if (!SitePackInfoDic.ContainsKey(item.Name))
                {
                    SitePackInfoDic.Add(item.Name, item.HasNewVersion);
                }
                else
                {
                    SitePackInfoDic[item.Name] = item.HasNewVersion;
                }

                // Any entry with an update raises the overall flag, even one that a later
                // duplicate overwrote in the dictionary. With the example above, the dictionary
                // says false for "a" but HasNewVersionSitePack is true.
                if (item.HasNewVersion)
                {
                    HasNewVersionSitePack = true;
                }
            }
        }
    }
}
/// <summary>
/// Thrift struct for one site-pack entry, using the same presence-flag pattern. Its field IDs are 1
/// FileName, 2 SavePath, 3 RequiredVersion, 4 UpdateTime, 5 ComicCount and 6 Url.
/// </summary>
[Serializable]
public class SitePackUpdateResultItem : Thrift.Protocol.TBase
{
    private string _FileName;
    private string _SavePath;
    private string _RequiredVersion;
    private string _UpdateTime;
    /// <summary>
    /// An int cannot be null, so presence depends only on the ComicCount flag; an unset count reads
    /// as 0.
    /// </summary>
    private int _ComicCount;
    private string _Url;

    [Serializable]
    public struct Isset
    {
        public bool FileName;
        public bool SavePath;
        public bool RequiredVersion;
        public bool UpdateTime;
        public bool ComicCount;
        public bool Url;
    }

    public Isset __isset;
    public string FileName
    {
        get
        {
            return _FileName;
        }
        set
        {
            __isset.FileName = true;
            this._FileName = value;
        }
    }

    public string SavePath
    {
        get
        {
            return _SavePath;
        }
        set
        {
            __isset.SavePath = true;
            this._SavePath = value;
        }
    }

    public string RequiredVersion
    {
        get
        {
            return _RequiredVersion;
        }
        set
        {
            __isset.RequiredVersion = true;
            this._RequiredVersion = value;
        }
    }

    public string UpdateTime
    {
        get
        {
            return _UpdateTime;
        }
        set
        {
            __isset.UpdateTime = true;
            this._UpdateTime = value;
        }
    }

    public int ComicCount
    {
        get
        {
            return _ComicCount;
        }
        set
        {
            __isset.ComicCount = true;
            this._ComicCount = value;
        }
    }

    public string Url
    {
        get
        {
            return _Url;
        }
        set
        {
            __isset.Url = true;
            this._Url = value;
        }
    }

    public SitePackUpdateResultItem()
    {
    }

    /// <summary>
    /// Same read loop as the other structs; ID 5 is the only field read as a 32-bit integer, so a
    /// string sent under ID 5 is skipped.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot)
    {
        iprot.ReadStructBegin();
        while (true)
        {
            Thrift.Protocol.TField field = iprot.ReadFieldBegin();
            if (field.Type == Thrift.Protocol.TType.Stop)
            {
                break;
            }
            switch (field.ID)
            {
                case 1:
                    if (field.Type == Thrift.Protocol.TType.String)
                    {
                        FileName = iprot.ReadString();
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                case 2:
                    if (field.Type == Thrift.Protocol.TType.String)
                    {
                        SavePath = iprot.ReadString();
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                case 3:
                    if (field.Type == Thrift.Protocol.TType.String)
                    {
                        RequiredVersion = iprot.ReadString();
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                case 4:
                    if (field.Type == Thrift.Protocol.TType.String)
                    {
                        UpdateTime = iprot.ReadString();
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                case 5:
                    if (field.Type == Thrift.Protocol.TType.I32)
                    {
                        ComicCount = iprot.ReadI32();
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                case 6:
                    if (field.Type == Thrift.Protocol.TType.String)
                    {
                        Url = iprot.ReadString();
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                default:
                    Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    break;
            }
            iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
    }

    /// <summary>
    /// Emits fields in ID order 1 to 6, each tagged to match the IDs Read switches on.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot)
    {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("SitePackUpdateResultItem");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (FileName != null && __isset.FileName)
        {
            field.Name = "FileName";
            field.Type = Thrift.Protocol.TType.String;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(FileName);
            oprot.WriteFieldEnd();
        }
        if (SavePath != null && __isset.SavePath)
        {
            field.Name = "SavePath";
            field.Type = Thrift.Protocol.TType.String;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(SavePath);
            oprot.WriteFieldEnd();
        }
        if (RequiredVersion != null && __isset.RequiredVersion)
        {
            field.Name = "RequiredVersion";
            field.Type = Thrift.Protocol.TType.String;
            field.ID = 3;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(RequiredVersion);
            oprot.WriteFieldEnd();
        }
        if (UpdateTime != null && __isset.UpdateTime)
        {
            field.Name = "UpdateTime";
            field.Type = Thrift.Protocol.TType.String;
            field.ID = 4;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(UpdateTime);
            oprot.WriteFieldEnd();
        }
        // Unlike the string fields there is no null check here: the count is written whenever its
        // flag is set, including when its value is 0.
        if (__isset.ComicCount)
        {
            field.Name = "ComicCount";
            field.Type = Thrift.Protocol.TType.I32;
            field.ID = 5;
            oprot.WriteFieldBegin(field);
            oprot.WriteI32(ComicCount);
            oprot.WriteFieldEnd();
        }
        if (Url != null && __isset.Url)
        {
            field.Name = "Url";
            field.Type = Thrift.Protocol.TType.String;
            field.ID = 6;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(Url);
            oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
    }

    /// <summary>
    /// ComicCount always shows a number here, 0 when never set, so this text cannot tell an unset
    /// count from zero.
    /// </summary>
    public override string ToString()
    {
        StringBuilder __sb = new StringBuilder("SitePackUpdateResultItem(");
        __sb.Append("FileName: ");
        __sb.Append(FileName);
        __sb.Append(",SavePath: ");
        __sb.Append(SavePath);
        __sb.Append(",RequiredVersion: ");
        __sb.Append(RequiredVersion);
        __sb.Append(",UpdateTime: ");
        __sb.Append(UpdateTime);
        __sb.Append(",ComicCount: ");
        __sb.Append(ComicCount);
        __sb.Append(",Url: ");
        __sb.Append(Url);
        __sb.Append(")");
        return __sb.ToString();
    }

}
/// <summary>
/// Thrift struct describing one update release: version, description, a force flag, and the list of
/// files to fetch, each a FileUpdateResultItem.
/// </summary>
[Serializable]
public class FileUpdateResult : Thrift.Protocol.TBase
{
    private string _Version;
    private string _Description;
    /// <summary>
    /// Force is false until set, and Write sends it only when its flag is set.
    /// </summary>
    private bool _Force;
    private List<FileUpdateResultItem> _Items;

    [Serializable]
    public struct Isset
    {
        public bool Version;
        public bool Description;
        public bool Force;
        public bool Items;
    }

    public Isset __isset;
    public string Version
    {
        get
        {
            return _Version;
        }
        set
        {
            __isset.Version = true;
            this._Version = value;
        }
    }

    public string Description
    {
        get
        {
            return _Description;
        }
        set
        {
            __isset.Description = true;
            this._Description = value;
        }
    }

    public bool Force
    {
        get
        {
            return _Force;
        }
        set
        {
            __isset.Force = true;
            this._Force = value;
        }
    }

    public List<FileUpdateResultItem> Items
    {
        get
        {
            return _Items;
        }
        set
        {
            __isset.Items = true;
            this._Items = value;
        }
    }

    public FileUpdateResult()
    {
    }

    /// <summary>
    /// Reads the release fields; the file list under ID 4 is read as a count followed by that many
    /// nested structs.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot)
    {
        iprot.ReadStructBegin();
        while (true)
        {
            Thrift.Protocol.TField field = iprot.ReadFieldBegin();
            if (field.Type == Thrift.Protocol.TType.Stop)
            {
                break;
            }
            switch (field.ID)
            {
                case 1:
                    if (field.Type == Thrift.Protocol.TType.String)
                    {
                        Version = iprot.ReadString();
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                case 2:
                    if (field.Type == Thrift.Protocol.TType.String)
                    {
                        Description = iprot.ReadString();
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                case 3:
                    if (field.Type == Thrift.Protocol.TType.Bool)
                    {
                        Force = iprot.ReadBool();
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                case 4:
                    if (field.Type == Thrift.Protocol.TType.List)
                    {
                        {
                            // A fresh list replaces any previous Items, so reading into a reused
                            // object does not append to old entries.
                            Items = new List<FileUpdateResultItem>();
                            Thrift.Protocol.TList _list0 = iprot.ReadListBegin();
                            // The count comes from the list header, and each element reads its own
                            // nested struct from the stream before the next one begins. A header
                            // count of 0 yields an empty, non-null list.
                            for (int _i1 = 0; _i1 < _list0.Count; ++_i1)
                            {
                                FileUpdateResultItem _elem2;
                                _elem2 = new FileUpdateResultItem();
                                _elem2 = new FileUpdateResultItem();
                                _elem2.Read(iprot);
                                Items.Add(_elem2);
                            }
                            iprot.ReadListEnd();
                        }
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                default:
                    Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    break;
            }
            iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
    }

    /// <summary>
    /// Writes version, description, force and the file list; the list header declares struct
    /// elements and their count before the elements follow.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot)
    {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("FileUpdateResult");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (Version != null && __isset.Version)
        {
            field.Name = "Version";
            field.Type = Thrift.Protocol.TType.String;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(Version);
            oprot.WriteFieldEnd();
        }
        if (Description != null && __isset.Description)
        {
            field.Name = "Description";
            field.Type = Thrift.Protocol.TType.String;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(Description);
            oprot.WriteFieldEnd();
        }
        if (__isset.Force)
        {
            field.Name = "Force";
            field.Type = Thrift.Protocol.TType.Bool;
            field.ID = 3;
            oprot.WriteFieldBegin(field);
            oprot.WriteBool(Force);
            oprot.WriteFieldEnd();
        }
        // A null list is left out entirely, while an empty list is written with count 0, so the
        // reader gets an empty list rather than none.
        if (Items != null && __isset.Items)
        {
            field.Name = "Items";
            field.Type = Thrift.Protocol.TType.List;
            field.ID = 4;
            oprot.WriteFieldBegin(field);
            {
                oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, Items.Count));
                foreach (FileUpdateResultItem _iter3 in Items)
                {
                    _iter3.Write(oprot);
                }
                oprot.WriteListEnd();
            }
            oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
    }

    public override string ToString()
    {
        StringBuilder __sb = new StringBuilder("FileUpdateResult(");
        __sb.Append("Version: ");
        __sb.Append(Version);
        __sb.Append(",Description: ");
        __sb.Append(Description);
        __sb.Append(",Force: ");
        __sb.Append(Force);
        __sb.Append(",Items: ");
        // List<T> does not override ToString, so this appends the list's type name, not its
        // contents.
        __sb.Append(Items);
        __sb.Append(")");
        return __sb.ToString();
    }

}
/// <summary>
/// Thrift struct sent to the service's IsLatest call: the caller's updater and main-program
/// versions, plus one name-and-hash entry per site pack.
/// </summary>
[Serializable]
public class VersionHash : Thrift.Protocol.TBase
{
    private string _UpdatorVersion;
    private string _MainVersion;
    private List<SiteVersionHash> _SitePackHashes;

    [Serializable]
    public struct Isset
    {
        public bool UpdatorVersion;
        public bool MainVersion;
        public bool SitePackHashes;
    }

    public Isset __isset;
    public string UpdatorVersion
    {
        get
        {
            return _UpdatorVersion;
        }
        set
        {
            __isset.UpdatorVersion = true;
            this._UpdatorVersion = value;
        }
    }

    public string MainVersion
    {
        get
        {
            return _MainVersion;
        }
        set
        {
            __isset.MainVersion = true;
            this._MainVersion = value;
        }
    }

    public List<SiteVersionHash> SitePackHashes
    {
        get
        {
            return _SitePackHashes;
        }
        set
        {
            __isset.SitePackHashes = true;
            this._SitePackHashes = value;
        }
    }

    public VersionHash()
    {
    }

    /// <summary>
    /// Same read loop as the other structs; ID 3 holds the site-pack list, which is read element by
    /// element into a new list.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot)
    {
        iprot.ReadStructBegin();
        while (true)
        {
            Thrift.Protocol.TField field = iprot.ReadFieldBegin();
            if (field.Type == Thrift.Protocol.TType.Stop)
            {
                break;
            }
            switch (field.ID)
            {
                case 1:
                    if (field.Type == Thrift.Protocol.TType.String)
                    {
                        UpdatorVersion = iprot.ReadString();
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                case 2:
                    if (field.Type == Thrift.Protocol.TType.String)
                    {
                        MainVersion = iprot.ReadString();
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                case 3:
                    if (field.Type == Thrift.Protocol.TType.List)
                    {
                        {
                            // Replaces any previous list, as in FileUpdateResult.
                            SitePackHashes = new List<SiteVersionHash>();
                            Thrift.Protocol.TList _list4 = iprot.ReadListBegin();
                            for (int _i5 = 0; _i5 < _list4.Count; ++_i5)
                            {
                                SiteVersionHash _elem6;
                                _elem6 = new SiteVersionHash();
                                _elem6 = new SiteVersionHash();
                                _elem6.Read(iprot);
                                SitePackHashes.Add(_elem6);
                            }
                            iprot.ReadListEnd();
                        }
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                default:
                    Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    break;
            }
            iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
    }

    /// <summary>
    /// Emits fields in ID order 1 to 3, each only when set and non-null. QueryUpdateInfo assigns
    /// all three, so all of them are sent whenever the LocalInfo values are non-null.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot)
    {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("VersionHash");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (UpdatorVersion != null && __isset.UpdatorVersion)
        {
            field.Name = "UpdatorVersion";
            field.Type = Thrift.Protocol.TType.String;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(UpdatorVersion);
            oprot.WriteFieldEnd();
        }
        if (MainVersion != null && __isset.MainVersion)
        {
            field.Name = "MainVersion";
            field.Type = Thrift.Protocol.TType.String;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(MainVersion);
            oprot.WriteFieldEnd();
        }
        if (SitePackHashes != null && __isset.SitePackHashes)
        {
            field.Name = "SitePackHashes";
            field.Type = Thrift.Protocol.TType.List;
            field.ID = 3;
            oprot.WriteFieldBegin(field);
            {
                oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, SitePackHashes.Count));
                foreach (SiteVersionHash _iter7 in SitePackHashes)
                {
                    _iter7.Write(oprot);
                }
                oprot.WriteListEnd();
            }
            oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
    }

    public override string ToString()
    {
        StringBuilder __sb = new StringBuilder("VersionHash(");
        __sb.Append("UpdatorVersion: ");
        __sb.Append(UpdatorVersion);
        __sb.Append(",MainVersion: ");
        __sb.Append(MainVersion);
        __sb.Append(",SitePackHashes: ");
        // Appends the list's type name rather than its entries.
        __sb.Append(SitePackHashes);
        __sb.Append(")");
        return __sb.ToString();
    }

}
/// <summary>
/// Thrift struct for the service's verdict on one site pack; UpdateInfo reads its Name and
/// HasNewVersion.
/// </summary>
[Serializable]
public class SitePackLatestResult : Thrift.Protocol.TBase
{
    private string _Name;
    private bool _HasNewVersion;
    private string _RequiredVersion;

    [Serializable]
    public struct Isset
    {
        public bool Name;
        public bool HasNewVersion;
        public bool RequiredVersion;
    }

    public Isset __isset;
    public string Name
    {
        get
        {
            return _Name;
        }
        set
        {
            __isset.Name = true;
            this._Name = value;
        }
    }

    public bool HasNewVersion
    {
        get
        {
            return _HasNewVersion;
        }
        set
        {
            __isset.HasNewVersion = true;
            this._HasNewVersion = value;
        }
    }

    public string RequiredVersion
    {
        get
        {
            return _RequiredVersion;
        }
        set
        {
            __isset.RequiredVersion = true;
            this._RequiredVersion = value;
        }
    }

    public SitePackLatestResult()
    {
    }

    /// <summary>
    /// Reads name, update flag and required version by ID; a HasNewVersion sent as anything other
    /// than a bool is skipped, and the property stays false.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot)
    {
        iprot.ReadStructBegin();
        while (true)
        {
            Thrift.Protocol.TField field = iprot.ReadFieldBegin();
            if (field.Type == Thrift.Protocol.TType.Stop)
            {
                break;
            }
            switch (field.ID)
            {
                case 1:
                    if (field.Type == Thrift.Protocol.TType.String)
                    {
                        Name = iprot.ReadString();
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                case 2:
                    if (field.Type == Thrift.Protocol.TType.Bool)
                    {
                        HasNewVersion = iprot.ReadBool();
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                case 3:
                    if (field.Type == Thrift.Protocol.TType.String)
                    {
                        RequiredVersion = iprot.ReadString();
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                default:
                    Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    break;
            }
            iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
    }

    public void Write(Thrift.Protocol.TProtocol oprot)
    {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("SitePackLatestResult");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (Name != null && __isset.Name)
        {
            field.Name = "Name";
            field.Type = Thrift.Protocol.TType.String;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(Name);
            oprot.WriteFieldEnd();
        }
        // The bool is written whenever its flag is set, so an explicit false is sent and can be
        // told apart from an absent field.
        if (__isset.HasNewVersion)
        {
            field.Name = "HasNewVersion";
            field.Type = Thrift.Protocol.TType.Bool;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            oprot.WriteBool(HasNewVersion);
            oprot.WriteFieldEnd();
        }
        if (RequiredVersion != null && __isset.RequiredVersion)
        {
            field.Name = "RequiredVersion";
            field.Type = Thrift.Protocol.TType.String;
            field.ID = 3;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(RequiredVersion);
            oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
    }

    /// <summary>
    /// HasNewVersion prints as True or False, the text bool.ToString produces.
    /// </summary>
    public override string ToString()
    {
        StringBuilder __sb = new StringBuilder("SitePackLatestResult(");
        __sb.Append("Name: ");
        __sb.Append(Name);
        __sb.Append(",HasNewVersion: ");
        __sb.Append(HasNewVersion);
        __sb.Append(",RequiredVersion: ");
        __sb.Append(RequiredVersion);
        __sb.Append(")");
        return __sb.ToString();
    }

}
namespace WelreZa.Updator
{

    /// <summary>
    /// 更新配置
    /// </summary>
    static class Config
    {
        /// <summary>
        /// Process-wide paths shared between LocalInfo, which writes them, and FileUpdateItem,
        /// which reads them when building its paths; the most recently constructed LocalInfo wins.
        /// </summary>
        public static string TempDirectory { get; set; }
        public static string RootDirectory { get; set; }
    }
}
namespace WelreZa.Updator
{

    /// <summary>
    /// 本地更新服务信息
    /// </summary>
    public class LocalInfo
    {
        /// <summary>
        /// Every property here is assigned only by the constructor, so a LocalInfo is fixed once
        /// built.
        /// </summary>
        public string TempDirectory { get; private set; }
        public string RootDirectory { get; private set; }
        public string ApplicationPath { get; private set; }
        public string CallFlag { get; private set; }
        public int ApplicationProcessID { get; private set; }
        public int UpdatorProcessID { get; private set; }
        public int Port { get; private set; }
        public string IP { get; private set; }
        public string UpdatorVersion { get; private set; }
        public string ApplicationVersion { get; private set; }
        /// <summary>
        /// Maps a site-pack name to its local hash; UpdateClient sends these to the service through
        /// SiteVersionHashes.
        /// </summary>
        public Dictionary<string, string> SitePackHashes { get; private set; }

        /// <summary>
        /// Builds a new list on every access, one entry per dictionary pair, in the dictionary's
        /// enumeration order. Changes to the returned list do not reach SitePackHashes, and
        /// SitePackHashes must be non-null when this is read.
        /// </summary>
        internal List<SiteVersionHash> SiteVersionHashes
        {
            get
            {
                var hashes = new List<SiteVersionHash>();
                foreach (var item in SitePackHashes)
                {
                    hashes.Add(new SiteVersionHash() { Name = item.Key, Hash = item.Value });
                }
                return hashes;
            }
        }

        /// <summary>
        /// Stores the caller's settings and also overwrites the static Config paths that
        /// FileUpdateItem relies on, so the LocalInfo has to be created before any FileUpdateItem.
        /// </summary>
        public LocalInfo(string callFlag, string tempDir, string rootDir, string appPath, int appPID, int updatorPID,
            string ip, int port, string updatorVersion, string appVersion, Dictionary<string, string> sitePackHashes)
        {
            CallFlag = callFlag;
            TempDirectory = tempDir;
            RootDirectory = rootDir;

            Config.TempDirectory = tempDir;
            Config.RootDirectory = rootDir;
            ApplicationPath = appPath;
            this.ApplicationProcessID = appPID;
            this.UpdatorProcessID = updatorPID;
            this.IP = ip;
            this.Port = port;
            this.UpdatorVersion = updatorVersion;
            this.ApplicationVersion = appVersion;
            this.SitePackHashes = sitePackHashes;
        }
    }
}
namespace WelreZa.Updator
{

    /// <summary>
    /// 更新客户端
    /// </summary>
    public class UpdateClient
    {
        /// <summary>
        /// Set once by the constructor; every query reads it for versions, process IDs and the
        /// server address.
        /// </summary>
        LocalInfo _localInfo;
        /// <summary>
        /// Null until QueryUpdateInfo succeeds; the two follow-up queries read its flags.
        /// </summary>
        UpdateInfo _updateInfo;
        /// <summary>
        /// Both groups stay null until their query succeeds, and a failed or skipped query leaves
        /// the previous value in place.
        /// </summary>
        ApplicationUpdateGroup _applicationUpdateGroup;
        UpdatorUpdateGroup _updatorUpdateGroup;

        public UpdateClient(LocalInfo localInfo)
        {
            _localInfo = localInfo;
        }

        public LocalInfo LocalInfo { get { return _localInfo; } }
        public UpdateInfo UpdateInfo { get { return _updateInfo; } }
        public ApplicationUpdateGroup ApplicationUpdateGroup { get { return _applicationUpdateGroup; } }
        public UpdatorUpdateGroup UpdatorUpdateGroup { get { return _updatorUpdateGroup; } }

        /// <summary>
        /// 查询更新信息
        /// </summary>
        /// <param name="error">回调:若不传入则用抛异常方式</param>
        public void QueryUpdateInfo(Action<string> error)
        {

            // The version check runs inside a connection opened by QueryUpdateServer; if IsLatest
            // throws, _updateInfo keeps its earlier value and the message goes to the callback.
            QueryUpdateServer(client =>
            {

                // SiteVersionHashes builds a fresh list from the local dictionary for this
                // request.
                VersionHash versionHash = new VersionHash()
                {
                    UpdatorVersion = _localInfo.UpdatorVersion,
                    MainVersion = _localInfo.ApplicationVersion,
                    SitePackHashes = _localInfo.SiteVersionHashes
                };

                // IsLatest returns the service's verdict, which UpdateInfo condenses into the
                // flags the other queries check.
                _updateInfo = new UpdateInfo(client.IsLatest(versionHash));
            }, error);

        }

        /// <summary>
        /// 查询更新器更新
        /// </summary>
        /// <param name="error">回调:若不传入则用抛异常方式</param>
        public void QueryUpdatorUpdator(Action<string> error)
        {
            // Requires QueryUpdateInfo to have succeeded first. When the service reported no newer
            // updater, the callback gets a message and no connection is opened.
            if (!_updateInfo.HasNewVersionUpdator)
            {
                error("Updator没有更新");
                return;
            }

            // Fetches the updater release for the current updater version, then wraps it with the
            // process IDs, application path and call flag the group needs.
            QueryUpdateServer(client =>
            {
                //有错误时，传入的updatorPID是调用者进程PID，安全
                _updatorUpdateGroup = new UpdatorUpdateGroup(client.GetUpdator(_localInfo.UpdatorVersion), _localInfo.UpdatorProcessID, _localInfo.ApplicationProcessID, _localInfo.ApplicationPath, _localInfo.CallFlag);
            }, error);
        }

        /// <summary>
        /// Mirrors QueryUpdatorUpdator for the main program: it checks the cached flag, then calls
        /// GetMain with the local application version.
        /// </summary>
        public void QueryApplicationUpdator(Action<string> error)
        {
            if (!_updateInfo.HasNewVersionApplication)
            {
                error("主程序没有更新");
                return;
            }

            QueryUpdateServer(client =>
            {
                // Unlike the updater group, this group receives no updater PID or call flag.
                _applicationUpdateGroup = new ApplicationUpdateGroup(client.GetMain(_localInfo.ApplicationVersion), _localInfo.ApplicationProcessID, _localInfo.ApplicationPath);
            }, error);
        }

        /// <summary>
        /// Opens a fresh socket for each query, runs it, and closes the socket in the finally
        /// block, so no connection outlives a call. A null query returns before any connection is
        /// attempted.
        /// </summary>
        void QueryUpdateServer(Action<UpdateService.Client> query, Action<string> error)
        {
            if (query == null)
            {
                return;
            }


            //尝试连接服务端服务
            Thrift.Transport.TTransport transport = new Thrift.Transport.TSocket(_localInfo.IP, _localInfo.Port);
            // Binary protocol over a plain socket, so the service must use the same transport and
            // protocol.
            Thrift.Protocol.TProtocol protocol = new Thrift.Protocol.TBinaryProtocol(transport);
            // query calls this client's methods, which travel over the transport opened below.
            var client = new UpdateService.Client(protocol);

            try
            {
                // Connection failures surface here and take the same catch path as errors thrown
                // inside query.
                transport.Open();

                // Any exception from query is caught below, including one from handling its
                // result, such as in the UpdateInfo constructor.
                query(client);

                Console.WriteLine("test" + _localInfo.IP);
            }
            catch (Exception ex)
            {
                // The catch takes every exception type, so failures reach callers through the
                // error callback rather than as exceptions.
                DEBUG.PrintException(ex);
                // error receives the text DEBUG.ReadableException returns for the exception.
                error(DEBUG.ReadableException(ex));
                return;
            }
            finally
            {
                // Runs after both the normal path and the catch block's return, closing the socket
                // either way.
                transport.Close();
            }
        }
    }
}
