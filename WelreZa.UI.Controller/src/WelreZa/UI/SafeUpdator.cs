/*
 * Hands updates to the external SafeUpdate.exe in two steps. DownloadUpdate launches it with step
 * 1 and returns. InstanllUpdate launches it with step 2, but only when the downloaded pack
 * deserializes and carries the expected sign, and then ends this process. Both steps use the
 * command line that GetArguments builds.
 */
using WelreZa.Configuration;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;

namespace WelreZa.UI
{
    public static class SafeUpdator
    {
        /// <summary>
        /// First command-line argument of SafeUpdate.exe, choosing its download step;
        /// InstallFileStep chooses install.
        /// </summary>
        private const int DownloadFileStep = 1;
        private const int InstallFileStep = 2;
        private const string UpdatePackSign = "PRIVATIAUPDATEPACK";
        private const string UpdatePackSignPropertyName = "Sign";

        private static readonly string safeUpdateFullFileName = Path.Combine(Application.StartupPath, "SafeUpdate.exe");
        /// <summary>
        /// The pack that IsValid checks before installing, in a temp folder under the startup
        /// folder.
        /// </summary>
        private static readonly string updatePackFullFileName = string.Format(@"{0}\temp\ixbevo.update.pack", Application.StartupPath);

        public static void DownloadUpdate()
        {
            try
            {
                // Starts without waiting, so the caller carries on during the download; a failed
                // start, such as a missing SafeUpdate.exe, is caught below.
                Process process = new Process()
                {
                    StartInfo = new ProcessStartInfo(safeUpdateFullFileName, GetArguments(DownloadFileStep))
                };
                process.Start();
            }
            catch (Exception)
            {
                string tip = string.Format("出现未知错误，更新失败！");
                BoltMessageBox.Show(tip, "更新提示", BoltMessageBoxButtons.OK, BoltMessageBoxIcon.Error, false, string.Empty);
            }
        }

        public static void InstanllUpdate()
        {
            try
            {
                // A missing, unreadable or unsigned pack makes this call do nothing, and
                // exceptions are swallowed, so the caller gets no signal.
                if (IsValid(updatePackFullFileName, UpdatePackSign))
                {
                    Process process = new Process()
                    {
                        StartInfo = new ProcessStartInfo(safeUpdateFullFileName, GetArguments(InstallFileStep))
                    };
                    process.Start();
                    // Exits with code 0 right after launching the installer, so no application
                    // code runs after this call.
                    Environment.Exit(0);
                }
            }
            catch (Exception)
            { }
        }

        private static string GetArguments(int step)
        {
            // Values are Base64 encoded so that spaces, as in an install path, cannot split the
            // space-separated arguments; step 1 gives "1 <version> <dotnet> <path>".
            string version = Convert.ToBase64String(Encoding.UTF8.GetBytes(Config.Version.ToString()));
            string dotnet = Convert.ToBase64String(Encoding.UTF8.GetBytes(Config.DotNetVersion));
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName);
            string appFile = Convert.ToBase64String(Encoding.UTF8.GetBytes(file));

            return string.Format("{0} {1} {2} {3}", step, version, dotnet, appFile);
        }

        private static bool IsValid(string fileFullName, string sign)
        {
            if (!File.Exists(fileFullName)) return false;

            try
            {
                byte[] bytes = File.ReadAllBytes(fileFullName);
                using (MemoryStream stream = new MemoryStream(bytes))
                {
                    stream.Position = 0;
                    BinaryFormatter formatter = new BinaryFormatter() { Binder = new UpdatePackBinder() };
                    object obj = formatter.Deserialize(stream);

                    // The sign is read by reflection, so any allowed type with a Sign property can
                    // pass. A null value throws on ToString and counts as invalid. The match is
                    // case-sensitive.
                    PropertyInfo property = obj.GetType().GetProperty(UpdatePackSignPropertyName);
                    if (property != null && property.GetValue(obj, null).ToString().Equals(sign))
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            { }
            return false;
        }

        /// <summary>
        /// The pack is read back with only the types it is made of (SafeUpdate.exe's update pack, the update
        /// service's FileUpdateResult and its items, and lists of those and of the files' bytes); any other
        /// type in the file fails the read.
        /// </summary>
        private sealed class UpdatePackBinder : SerializationBinder
        {
            /// <summary>
            /// Prefixes of full type names; in the list entries the trailing comma ends the generic
            /// argument before its assembly name.
            /// </summary>
            private static readonly string[] PackTypes = { "WelreZa.Updator.New.UpdatePack", "IxbeVo.Api.Thrift.Updator.FileUpdateResult",
                "System.Collections.Generic.List`1[[IxbeVo.Api.Thrift.Updator.FileUpdateResultItem,", "System.Collections.Generic.List`1[[System.Byte[]," };

            public override Type BindToType(string assemblyName, string typeName)
            {
                if (!PackTypes.Any(type => typeName.StartsWith(type, StringComparison.Ordinal))) throw new SerializationException(typeName);
                // Returning null after the check leaves type resolution to the formatter's default
                // binding.
                return null;
            }
        }
    }
}
