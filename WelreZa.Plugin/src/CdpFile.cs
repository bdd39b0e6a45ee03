/*
 * Holds one decoded package: its header, source path, the dll's namespace, and the dll and
 * comic-list bytes.
 */
namespace WelreZa.Plugin
{
    public class CdpFile
    {
        public CdpHeader Header { get; set; }
        public string FullFileName { get; set; }
        public string Namespace { get; set; }
        public byte[] DllBuffer { get; set; }
        public byte[] ClstBuffer { get; set; }

        public CdpFile() {}
    }
}
