/*
 * Adapts the Thrift SiteHash record to ISiteHash. The item owns one SiteHash, and its Name and
 * LocalHash properties read and write straight through to it, so changes show up in the object
 * returned by the SiteHash property. That object has the type that UpdateClient's site pack
 * queries take in their hash list.
 */
using IxbeVo.Api.Thrift.Updator;

namespace WelreZa.Updator.New
{
    public class SiteHashItem : ISiteHash
    {
        private SiteHash siteHash;

        /// <summary>
        /// Name and LocalHash stay unset until they are assigned.
        /// </summary>
        public SiteHashItem()
        {
            siteHash = new IxbeVo.Api.Thrift.Updator.SiteHash();
        }

        public SiteHashItem(string name, string localHash)
        {
            siteHash = new IxbeVo.Api.Thrift.Updator.SiteHash();
            siteHash.Name = name;
            siteHash.LocalHash = localHash;
        }

        public SiteHash SiteHash
        {
            get
            {
                return siteHash;
            }
        }

        public string Name
        {
            get
            {
                return siteHash.Name;
            }
            set
            {
                siteHash.Name = value;
            }
        }

        public string LocalHash
        {
            get
            {
                return siteHash.LocalHash;
            }
            set
            {
                siteHash.LocalHash = value;
            }
        }
    }
}
