using System;
using System.IO;
using IxbeVo.Communication;

namespace WelreZa.Controller.Communication.SubProcess
{
    /// <summary>
    /// The updator: it runs beside the program as long as the program runs.
    /// </summary>
    public class UpdatorProcess : SubProcessBase
    {
        protected override string GUUID { get { return "Global\\107bfcbe-84d3-4c4e-a247-0a2022dc46c3"; } }
        protected override string Name { get { return "QXPlatform.exe"; } }
        protected override string FileName => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Name);
        protected override bool IsBackgroundService => true;
    }
}
