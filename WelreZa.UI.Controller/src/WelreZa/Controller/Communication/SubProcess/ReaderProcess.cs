/*
 * Describes the comic reader executable to SubProcessBase: a fixed Global-prefixed name string, an
 * executable name resolved against the application's base directory, and a flag that marks it as
 * not a background service.
 */
using IxbeVo.Communication;
using WelreZa.UI.Controller;
using System;
using System.IO;
using System.Windows.Forms;

namespace WelreZa.Controller.Communication.SubProcess
{
    public class ReaderProcess : SubProcessBase
    {
        protected override string GUUID { get { return "Global\\4266da1d-d4f7-4798-bc48-0799f6bedac6"; } }
        protected override string Name { get { return "ComicReader.exe"; } }
        protected override string FileName => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Name);
        protected override bool IsBackgroundService => false;
    }
}
